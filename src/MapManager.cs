/*
 * Each time the map opens, it shows the minimap's current floor sprite and places the player
 * marker at the negated floor position.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapManager : MonoBehaviour {

	public Image mapImage;
	public RectTransform mapPlayer;

	public MinimapManager mmManager;

	private void OnEnable () {

		RectTransform floor = mmManager.GetFloor();
		mapImage.sprite = floor.GetComponent<Image>().sprite;
		mapPlayer.anchoredPosition = -1 * floor.anchoredPosition;
	}
}
