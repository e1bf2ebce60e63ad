/*
 * When triggered, waits 1.5 seconds, then plays its audio and sends BotTrigger(false) to the
 * doors.
 */
using System.Linq;
using UnityEngine;

public class GirlGreetSpecial : Triggerable {
	float waitForIt;
	public override void Trigger() {
		waitForIt = 1.5f;
	}
	private void Update() {
		if(waitForIt > 0f) {
			waitForIt-= Time.deltaTime;
			if(waitForIt <= 0f) {
				this.GetComponent<AudioSource>().Play();
				// Union drops doors listed more than once, so each door is called once.
				foreach (DoorScript door in DoorsManager.Instance.doors0.Union(DoorsManager.Instance.doors1).Union(DoorsManager.Instance.doors2))
					door.BotTrigger(false);
			}
		}
	}
}
