using UnityEngine;
using UnityEngine.UI;

public class LoadingAnim : MonoBehaviour {

	public string[] texts;
	public float delta = 0.5f;
	float nextTime;
	int i;
	Text txt;

	// Use this for initialization
	void Awake () {
		txt = GetComponent<Text>();
		txt.text = texts[i];
		// Unscaled time keeps the label cycling while Time.timeScale is zero.
		nextTime = Time.unscaledTime + delta;
	}
	
	// Update is called once per frame
	void Update () {
		if(nextTime < Time.unscaledTime)
		{
			// Wraps to the first text; with three texts i goes 0,1,2,0.
			i = (++i) % texts.Length;
			txt.text = texts[i];
			nextTime = Time.unscaledTime + delta;
		}
	}
}
