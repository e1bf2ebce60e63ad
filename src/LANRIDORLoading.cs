/*
 * Hides the loading panel when the GBNHZinit load callback fires, whatever its result, and
 * unregisters the callback on destroy.
 */
using UnityEngine;

public class LANRIDORLoading : MonoBehaviour
{
    public GameObject loadingPanel;
    void Start()
    {
        GBNHZinit.AddOnLoadListener(OnLoad);
    }

    void OnDestroy()
    {
        GBNHZinit.RemoveOnLoadListener(OnLoad);
    }

    void OnLoad(bool ok)
    {
        loadingPanel.SetActive(false);
    }

}
