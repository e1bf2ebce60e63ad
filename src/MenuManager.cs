/*
 * Runs the main menu: on load it unlocks the first level button, restores the saved gold and shows
 * the saved screen. Its public methods store the chosen level, start the game scene, reset saved
 * data or add gold, and all gold changes go through the money property.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    private static MenuManager _instance;

    public GameObject[] screens;

    public Text[] totalMoneys;

    public Button[] levelButtons;
    public GameObject[] levelLocks;

    public static MenuManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<MenuManager>();
            return _instance;
        }
    }

    private int _money = 0;

    /// <summary>
    /// Every write, including +=, saves the value under "Gold" and refreshes every money label, so
    /// gold should change through this property rather than through _money.
    /// </summary>
    public int money
    {
        get => _money;
        set
        {
            _money = value;

            PlayerPrefs.SetInt("Gold", value);
            foreach (Text totalMoney in totalMoneys) totalMoney.text = value.ToString();
        }
    }

    private void Awake()
    {
        // With passedLevelsCount 0, levelsToOpen is 1, so only button 0 is interactable and locks
        // 1 onward are shown; levelLocks must be at least as long as levelButtons.
        int passedLevelsCount = 0; 
        int levelsToOpen = passedLevelsCount + 1;

        for (int i = 0; i < levelButtons.Length; i++)
        {
            levelButtons[i].interactable = i < levelsToOpen;
            levelLocks[i].SetActive(i >= levelsToOpen);
        }

        money = PlayerPrefs.GetInt("Gold", _money);
        // Opens the screen saved under "MenuWindowN" by the game scene, the first when none is saved.
        screens[PlayerPrefs.GetInt("MenuWindowN", 0)].SetActive(true);
    }

    public void SelectLevel(int index) => PlayerPrefs.SetInt("Level", index);
    public void StartGame() {
       
        // Reads "Level" with a default of 1, so the event names level 1 when SelectLevel was never
        // called.
        LANRIDORFlurry.Instance.pSetEventStr("Start Level " + PlayerPrefs.GetInt("Level", 1));
        SceneManager.LoadScene("game");
    }

    public void CheatReset()
    {
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene("Menu");
    }

    public void CheatMoney() => money += 2000;

    public void RewardMoney()
    {
        money += 50;
        LANRIDORFlurry.Instance.pSetEventStr("Gold Earned Shop");
    }
}
