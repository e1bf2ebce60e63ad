using UnityEngine;

public class ShowHide : MonoBehaviour {

	public GameObject[] menu;
	public GameObject[] btns;
	bool b;
	int i;

	void Update()
	{
		// Buttons stay visible only while at least one listed menu is active; null menus are
		// ignored.
		b=false;
		
		foreach(GameObject m in menu)
			if(m!=null)
				if(m.activeSelf) b=true;
		
		foreach(GameObject m in btns) m.SetActive(b);
	}
}
