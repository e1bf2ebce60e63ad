/*
 * On Start, registers this mark, with its sprite and rotate flag, with the map controller.
 */
using UnityEngine;

public class MapMark : MonoBehaviour {

	public Sprite MarkSprite;
	public bool Rotate = false;

	void Start () {

		mapcontroller.Instance.AddMark ( this );
	}

}
