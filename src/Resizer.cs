/*
 * Stretches the x positions of the btn objects from a w:h design aspect to the current screen
 * aspect. Awake records their start positions and applies the stretch, and pressing U reapplies
 * it.
 */
using UnityEngine;

public class Resizer : MonoBehaviour {

	public float w = 4f;
	public float h = 3f;
	float designAspect = 1f;
	public GameObject[] btn;
	Vector3[] startPositions;
	float cw, ch, screenAspect;
	
	public void ResizeGUI()
	{
		// For example, a 4:3 design shown on a 16:9 screen scales each x by 1.778/1.333 ≈ 1.33,
		// while y and z stay unchanged.
		designAspect = w/h;
		
		cw = Screen.width;
		ch = Screen.height;
		
		screenAspect = cw/ch;
		
		for(int i=0; i<btn.Length; ++i)
			btn[i].transform.position = new Vector3( startPositions[i].x * screenAspect/designAspect, startPositions[i].y, startPositions[i].z);
	}
		
	public void Awake() {				
		startPositions = new Vector3[btn.Length];
		
		for(int i=0; i<btn.Length; ++i)
			startPositions[i] = btn[i].transform.position;

		ResizeGUI();
	}
	
	public void Update()
	{
		if(Input.GetKeyDown(KeyCode.U)) ResizeGUI();
	}
}
