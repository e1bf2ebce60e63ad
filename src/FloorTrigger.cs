/*
 * Forwards its three floor flags to FloorsManager to choose which floors are visible.
 */
using UnityEngine;

public class FloorTrigger : MonoBehaviour {

    public bool floor0, floor1, floor2;

    public void Trigger() {

        FloorsManager.Instance.NeedFloor(floor0, floor1, floor2);
    }
}
