/*
 * Door whose animator "Opened" flag changes as soon as State is set, while reading State returns
 * the old value until 0.2 seconds later.
 */
using UnityEngine;
using UniRx;
using System;

public class CubePizzaDoor : MonoBehaviour
{
    private Animator anim;
    private bool state;
    public bool State { get { return state; } set
    {
        anim.SetBool("Opened", value);
        Observable.ReturnUnit().Delay(TimeSpan.FromSeconds(0.2f)).Subscribe(_ => state = value);
    } }
    // Use this for initialization
    void Start ()
    {
        anim = GetComponent<Animator> ();
	    State = false;
    }
    
	public void SwitchOpened () {
		State = !State;
	}
}
