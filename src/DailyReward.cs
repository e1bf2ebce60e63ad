/*
 * Shows a day's reward sprite; the day index is always set to zero, so the first image is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyReward : MonoBehaviour
{

    public Image[] dayImages;

    public Image todayImage;

    public int currentDay;

    void GetCurrentDay()
    {
        currentDay = 0;
    }

    void Start()
    {
        GetCurrentDay();
        todayImage.sprite = dayImages[currentDay].sprite;
    }
}
