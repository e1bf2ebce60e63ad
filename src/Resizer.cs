using UnityEngine;

public class Resizer : MonoBehaviour {

	public float w = 4f;
	public float h = 3f;
	float k = 1f;
	public GameObject[] btn;
	Vector3[] vbtn;
	float cw, ch, ck;
	
	public void ResizeGUI()
	{
		// Design aspect ratio, 4/3 by default.
		k = w/h;
		
		cw = Screen.width;
		ch = Screen.height;
		
		ck = cw/ch;
		
		for(int i=0; i<btn.Length; ++i)
			btn[i].transform.position = new Vector3( vbtn[i].x * ck/k, vbtn[i].y, vbtn[i].z);
	}
		
	public void Awake() {				
		// Positions are captured once so repeated resizes scale from the originals instead of
		// compounding.
		vbtn = new Vector3[btn.Length];
		
		for(int i=0; i<btn.Length; ++i)
			vbtn[i] = btn[i].transform.position;

		ResizeGUI();
	}
	
	public void Update()
	{
		if(Input.GetKeyDown(KeyCode.U)) ResizeGUI();
	}
}
