/*
 * Makes a lamp flicker. It stays dark for 10 to 40 seconds, then plays a burst of sparkles lasting
 * 2 to 5 seconds in total, then waits again. uniTimer counts down the dark wait and, during a
 * burst, the current sparkle.
 */
using UnityEngine;

public class LampLight : MonoBehaviour {
	
	public Light targetLight;
	public Renderer lampRenderer;
	
	public Material lampOn;
	public Material lampOff;
	
	bool isBlinking = false;
	
	const float MIN_TIME_OFF = 10f;
	const float MAX_TIME_OFF = 40f;
	const float MIN_TIME_TOTAL_BLINK = 2f;
	const float MAX_TIME_TOTAL_BLINK = 5f;
	const int MIN_SPARKLE_AMOUNT = 3;
	const int MAX_SPARKLE_AMOUNT = 6;


	float[] oneSparkle;
	float[] initSparkle;
	int currentSparkle;

	private float uniTimer;
	/// <summary>
	/// Every enable starts again from the dark waiting state.
	/// </summary>
	private void OnEnable()
	{
		lampRenderer.material = lampOff;
		targetLight.enabled = false;
		isBlinking = false;
		uniTimer = Random.Range(MIN_TIME_OFF, MAX_TIME_OFF);
	}
	
	private void Update()
	{
		if(!isBlinking)
		{
			uniTimer-= Time.deltaTime;
			if(uniTimer < 0)
			{
				isBlinking = true;
				var timeLeft = Random.Range(MIN_TIME_TOTAL_BLINK, MAX_TIME_TOTAL_BLINK);
				// Integer Random.Range leaves out its maximum, so a burst has 3, 4 or 5 sparkles.
				var sparkleCount = Random.Range(MIN_SPARKLE_AMOUNT, MAX_SPARKLE_AMOUNT);
				oneSparkle = new float[sparkleCount];
				initSparkle = new float[sparkleCount];
				for(int i=0; i<sparkleCount; i++)
				{
					if(i+1 == sparkleCount) //Last
					{
						oneSparkle[i] = timeLeft;
					}
					else
					{
						// Every sparkle but the last takes an even share of the time left, varied
						// by up to 20%, and the last takes the rest; with 4 s and 4 sparkles the
						// first is about 1 s, leaving about 3 s for three.
						var distOn = timeLeft / (sparkleCount - i) * (Random.Range(0.8f, 1.2f));
						timeLeft-= distOn;
						oneSparkle[i] = distOn;
					}
					// The lit part of each sparkle is 40 to 80% of its length.
					initSparkle[i] = oneSparkle[i] * Random.Range(0.4f, 0.8f);
				}
				currentSparkle = 0;
				uniTimer = initSparkle[currentSparkle];
			}
		}
		else
		{
			
			// The lamp is lit while uniTimer is positive and dark after it drops below zero. A
			// sparkle ends when the timer falls below initSparkle minus oneSparkle; a 1 s sparkle
			// with 0.6 s lit shows light for 0.6 s and darkness for 0.4 s.
			targetLight.enabled = uniTimer>0;
			lampRenderer.material = uniTimer>0 ? lampOn : lampOff;
			uniTimer-= Time.deltaTime;
			if(uniTimer < initSparkle[currentSparkle]-oneSparkle[currentSparkle])
			{
				if(currentSparkle+1 == oneSparkle.Length)//Last
				{
					targetLight.enabled = false;
					lampRenderer.material = lampOff;
					isBlinking = false;
					uniTimer = Random.Range(MIN_TIME_OFF, MAX_TIME_OFF);
				}
				else
				{
					currentSparkle++;
					uniTimer = initSparkle[currentSparkle];
				}
			}
		}
	}
}
