/*
 * Drags a panel sideways with the mouse. SetActiveSwipe(true) records where the press began and
 * where the panel was. Each frame, the panel then eases toward that start plus the horizontal
 * mouse offset, kept between leftBorderX and half the screen width. SetActiveSwipe(false) leaves
 * it where it is.
 */
using UnityEngine;

public class SwipePanelLevel : MonoBehaviour 
{
public float leftBorderX;
public bool isOn;

public float speed = 1;

//--------------------------------------------------------------------------------------
private Transform tr;

private Vector3 target;
private Vector3 targetStart;
private Vector3 posStart; 

private float px;

//--------------------------------------------------------------------------------------
void Awake () 
	{
	tr=GetComponent<Transform>();

	}
//--------------------------------------------------------------------------------------
public void SetActiveSwipe(bool b){
	isOn=b;

	if(isOn==false)return;

	
	targetStart=Input.mousePosition;
	posStart=tr.position;
	px=tr.position.x;

}
	//--------------------------------------------------------------------------------------
void Update () 
	{
	if(isOn==false)return;

		target = posStart + new Vector3((Input.mousePosition - targetStart).x, 0, 0);
		
		// Each frame closes the fraction deltaTime times speed of the gap; at speed 1 and 60 fps,
		// that is about 1.7% of the way.
		px=Mathf.Lerp(px,target.x, Time.deltaTime*speed);
		tr.position=new Vector3(px,tr.position.y,tr.position.z);
		
		float halfW=Screen.width/2;
		// Clamping also resets px, so easing carries on from the border instead of from beyond it.
		if(leftBorderX>tr.position.x)
			{
			tr.position=new Vector3(leftBorderX,tr.position.y,tr.position.z);
			px=leftBorderX;
			}
		else if( tr.position.x>halfW )
			{
			tr.position=new Vector3(halfW,tr.position.y,tr.position.z);
			px=halfW;
			}

	}//void Update () .........
//--------------------------------------------------------------------------------------
}
