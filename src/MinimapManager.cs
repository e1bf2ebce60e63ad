/*
 * Picks the minimap layer for the player's floor from the player's height each frame, and shows
 * the enemy marker only when the enemy is at about the same height. When the floor changes it
 * raises an event, which MonsterMind instances join through AddListenerToChangeFloor, passing the
 * new floor number.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinimapManager : MonoBehaviour
{
    private static MinimapManager _instance;
    private delegate void ChangeFloor(int i);
    private event ChangeFloor ChangeFloorEvent;

    public static MinimapManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<MinimapManager>();
            return _instance;
        }
    }

    public GameObject mmFloor2;
    public GameObject mmFloor1;
    public GameObject mmFloor0;

    public Image minimapEnemyImage;

    private GameObject enemy;
    private GameObject currentFloor;

    public float topYFloor1;
    public float bottomYFloor1;

    private Transform player;

    private void OnEnable()
    {
        if (player == null)
            player = GameObject.FindGameObjectWithTag("Player").transform;
        enemy = GameObject.FindGameObjectWithTag("Enemy");
        // Runs Update at once so that a floor layer is active, and GetFloor has a value, before
        // the first frame.
        Update();
    }

    private void Update()
    {
        // Example: with bottomYFloor1 0 and topYFloor1 4, a player at y 2 gets floor 1 and a
        // player at y 5 gets floor 2.
        if (player.position.y > topYFloor1)
            Toggle(mmFloor2);
        else if (player.position.y > bottomYFloor1)
            Toggle(mmFloor1);
        else
            Toggle(mmFloor0);

        // The stored enemy is only a presence check and is searched for again while missing; the
        // height test finds it by tag each frame and shows the marker within 1.5 units.
        if (enemy)
        {
            minimapEnemyImage.enabled = Mathf.Abs(
                    player.position.y
                    - GameObject.FindGameObjectWithTag("Enemy").transform.position.y) < 1.5f;
        }
        else
            enemy = GameObject.FindGameObjectWithTag("Enemy");
    }

    public void AddListenerToChangeFloor(MonsterMind monster) => ChangeFloorEvent += monster.PlayerChangeFloor;

    private void Toggle(GameObject floor)
    {
        // The guard makes the layer switch and the event happen only when the floor actually
        // changes.
        if (currentFloor != floor)
        {
            currentFloor = floor;
            mmFloor2.SetActive(mmFloor2 == floor);
            mmFloor1.SetActive(mmFloor1 == floor);
            mmFloor0.SetActive(mmFloor0 == floor);

            // Passes 0 for mmFloor0, 1 for mmFloor1 and 2 for mmFloor2, as the floors are numbered.
            if (ChangeFloorEvent != null) ChangeFloorEvent(currentFloor == mmFloor0 ? 0 : currentFloor == mmFloor1 ? 1 : 2);
        }
    }

    public RectTransform GetFloor()
    {
        return currentFloor.transform as RectTransform;
    }
}
