using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HidingBar : MonoBehaviour 
{
	public Text defaultLabel;
	public Text blinkingLabel;

	public Color blinkColorOne;
	public Color blinkColorTwo;
	
	private Slider _sl;

	void Init()
	{
		// Lazy setup lets Value be used before this object's Awake has run.
		if(_sl) return;
		_sl = GetComponentInChildren<Slider>();
		defaultLabel.gameObject.SetActive(true);
		blinkingLabel.gameObject.SetActive(false);
	}

	public float Value
	{
		get{Init();return _sl.value;}
		set
		{
			Init();
			_sl.value = value;
			// Below 0.01 the blinking label replaces the default one and loops its colour until a
			// higher value kills the tween; each such value restarts the one loop.
			if(value < 0.01f)
			{
				defaultLabel.gameObject.SetActive(false);
				blinkingLabel.gameObject.SetActive(true);
				blinkingLabel.DOKill();
				blinkingLabel.color = blinkColorOne;
				blinkingLabel.DOColor(blinkColorTwo, 0.5f).SetEase(Ease.InOutSine).SetLoops(-1);
			}
			else
			{
				defaultLabel.gameObject.SetActive(true);
				blinkingLabel.gameObject.SetActive(false);
				blinkingLabel.DOKill();
			}
		}
	}
}
