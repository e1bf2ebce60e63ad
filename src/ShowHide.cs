/*
 * Every frame, shows all btns objects exactly when at least one non-null menu object is active.
 */
using UnityEngine;

public class ShowHide : MonoBehaviour {

	public GameObject[] menu;
	public GameObject[] btns;
	bool anyMenuActive;
	int i;

	void Update()
	{
		anyMenuActive=false;
		
		foreach(GameObject m in menu)
			if(m!=null)
				if(m.activeSelf) anyMenuActive=true;
		
		foreach(GameObject m in btns) m.SetActive(anyMenuActive);
	}
}
