/*
 * Turns mouse or touch drags into per-frame deltas dx and dy, scaled by the frame time of the
 * chosen clock. A press starts tracking. A release switches the whole component off and zeroes the
 * deltas, so SetIsOn(true) is needed before the next swipe reads anything. SetIsOn(false) clears
 * all positions and deltas.
 */
using UnityEngine;

public class SimpleSwipe : MonoBehaviour 
{
public float dx;
public float dy;
public bool isUnscaledDeltaTime;
public bool isOn = true;
//--------------------------------------------------------------------------------------
private float mouseCurrX;
private float mousePrevX;
private float mouseCurrY;
private float mousePrevY;
private bool isTracking;
private float trackingTime;
//--------------------------------------------------------------------------------------
public void SetIsOn (bool b)
	{
	isOn=b;
	if(isOn==false)
		{
		mouseCurrX=0;
		mousePrevX=0;
		mouseCurrY=0;
		mousePrevY=0;
		
		dy=0;
		dx=0;
		}
	}
//--------------------------------------------------------------------------------------
void Update() 
	{
	
	if(isOn)
		{
		if(Input.GetMouseButtonDown(0))
			{
			// Tracking runs while trackingTime stays at or above zero. Starting it at 1000 means a
			// press is tracked for about 1000 seconds.
			trackingTime = 1000.0f;
			isTracking = true;
			dy = 0;

			mouseCurrX = Input.mousePosition.x;
			mousePrevX = mouseCurrX;

			mouseCurrY = Input.mousePosition.y;
			mousePrevY = mouseCurrY;
			}

		if(Input.GetMouseButtonUp(0))
			{
			// A release turns off the whole component, not just tracking.
			isOn=false;
			isTracking=false;
			dy=0;
			dx=0;
			}

		if(trackingTime < 0)
			{
			trackingTime = 0;
			isTracking = false;
			}
		else
			{
			if(isUnscaledDeltaTime==true)
				{
				trackingTime-= Time.unscaledDeltaTime;
				}
			else
				{
				trackingTime-= Time.deltaTime;
				}


		if(isTracking)
			{
			mousePrevX = mouseCurrX;
			mouseCurrX = Input.mousePosition.x;
			// The movement since the previous frame, in pixels, before the time scaling below.
			dx = mouseCurrX - mousePrevX;
			
			mousePrevY = mouseCurrY;
			mouseCurrY = Input.mousePosition.y;
			dy = mouseCurrY - mousePrevY;
			}

			}
		
		// Scales pixels by frame time; a 10-pixel move in a 0.02 s frame gives 0.2.
		if(isUnscaledDeltaTime==true)
		{
		dx *= Time.unscaledDeltaTime;
		dy *= Time.unscaledDeltaTime;
		}
		else
		{
		dx *= Time.deltaTime;
		dy *= Time.deltaTime;
		}


		}
	else
		{
		dx=0;
		dy=0;
		}
	
	}//void Update ................
}
