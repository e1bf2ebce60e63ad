/*
 * Keeps one Image for each registered MapMark, copied from markPrefab under marksParent, and each
 * frame moves each image to its mark's world x and z. The two lists stay index-aligned because
 * AddMark appends to both, and nothing here removes a mark.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Shows the marked objects on the map, placed as MinimapScript places the enemy marker.
/// </summary>
public class mapcontroller : MonoBehaviour {

	private static mapcontroller _instance;

	public static mapcontroller Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<mapcontroller>();
			return _instance;
		}
	}

	public float pxForUnityMeter;
	public float mapCenterX;
	public float mapCenterZ;

	/// <summary>
	/// Copied under marksParent for each mark.
	/// </summary>
	public Image markPrefab;
	public Transform marksParent;

	private List<MapMark> marks = new List<MapMark>();
	private List<Image> markImages = new List<Image>();

	public void AddMark(MapMark mark)
	{
		Image image = Instantiate(markPrefab, marksParent, false);
		image.sprite = mark.MarkSprite;
		marks.Add(mark);
		markImages.Add(image);
		// Placed at once, so a new mark is in place before the next frame's Update.
		Update();
	}

	private void Update()
	{
		for (int i = 0; i < marks.Count; i++)
		{
			RectTransform markRect = markImages[i].transform as RectTransform;
			Vector3 pos = marks[i].transform.position;
			// Both axes are negated. With mapCenterX 15, mapCenterZ 0 and 4 px per meter, a mark
			// at world x 30, z -6 lands at (-60, 24).
			markRect.anchoredPosition = new Vector2(-1 * (pos.x - mapCenterX) * pxForUnityMeter, -1 * (pos.z - mapCenterZ) * pxForUnityMeter);
			if (marks[i].Rotate)
				markRect.localRotation = Quaternion.Euler(0f, 0f, -marks[i].transform.eulerAngles.y);
		}
	}
}
