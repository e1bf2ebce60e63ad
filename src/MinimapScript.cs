/*
 * Moves the minimap image with the player and places the enemy marker relative to the player, both
 * from x and z positions scaled by pxForUnityMeter.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinimapScript : MonoBehaviour
{
    public float pxForUnityMeter;
    public float mapCenterX;
    public float mapCenterZ;

    private Transform player;
    private RectTransform myRect;

    public GameObject minimapEnemy;

    public Transform enemy;
    public RectTransform enemyRect;

    private void OnEnable()
    {
        if (player == null)
            player = GameObject.FindGameObjectWithTag("Player").transform;
        myRect = transform as RectTransform;
        initEnemy();
        Update();
    }

    /// <summary>
    /// Also called by MonsterMind.OnEnable; if no Enemy-tagged object exists, the marker stays
    /// hidden until a later call finds one.
    /// </summary>
    public void initEnemy()
    {
        if (enemy == null)
            enemy = GameObject.FindGameObjectWithTag("Enemy")?.transform;
        if (enemy) minimapEnemy.SetActive(true);

        Update();
    }

    private void Update()
    {
        // Example: with pxForUnityMeter 10 and mapCenterX 0, a player at x 3 puts the map at 30
        // px; the enemy offset from the player is scaled the same way and negated.
        if (myRect)
            myRect.anchoredPosition = new Vector2(
                (player.position.x - mapCenterX) * pxForUnityMeter,
                (player.position.z - mapCenterZ) * pxForUnityMeter
                );
        if (enemy)
            enemyRect.anchoredPosition = new Vector2(
                -1 * (enemy.position.x - player.position.x) * pxForUnityMeter,
                -1 * (enemy.position.z - player.position.z) * pxForUnityMeter
                );
    }

}
