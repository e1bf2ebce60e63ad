/*
 * Swings single- or double-leaf doors by rotating each leaf's local yaw, with player, bot and
 * generic triggers deciding when to move and which sound to play. Triggerable is the base type for
 * objects activated through Trigger. Setting isOpened and inProcess starts a swing, and Update
 * advances it each frame until a shared angle counter reaches 0 or 85 degrees. A locked door opens
 * for the player only after its key is picked up, and opening reports the door's transform through
 * DoorsManager.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public abstract class Triggerable:MonoBehaviour{
    public abstract void Trigger();
}

public class DoorScript : Triggerable {

	[Tooltip("Positive Rot Direction")]
	public Transform doorPositive;
	[Tooltip("Negative Rot Direction")]
	public Transform doorNegative;
	public bool lockedForever = false;
	public bool gameDoor = false;
	public bool floorDoor = false;
	public bool locked = false;

	List<AudioSource> soundDoor;

	public KeyScript opensMe;

	[HideInInspector]
	public bool isOpened;

	[HideInInspector]
	public bool inProcess;

	/// <summary>
	/// Closed-state yaw of each leaf, used to snap exactly to open or closed at the ends of a
	/// swing.
	/// </summary>
	private float door1_0 = 0;
	private float door2_0 = 0;

	private const float max = 85;
	private const float speed = 100;

	/// <summary>
	/// Degrees swung from closed, kept within 0..max. When both leaves exist, only the negative
	/// leaf advances it, so both stop on the same frame.
	/// </summary>
	float relative = 0;

	void Awake () {
		soundDoor = new List<AudioSource>();
		if(doorNegative != null)
		{
			soundDoor.Add (doorNegative.GetComponent<AudioSource>());
			door1_0 = doorNegative.localRotation.eulerAngles.y;
		}
		if(doorPositive != null)
		{
			soundDoor.Add (doorPositive.GetComponent<AudioSource>());
			door2_0 = doorPositive.localRotation.eulerAngles.y;
		}

		relative = 0;
	}

	void Update () {
		if (inProcess)
        {
			Vector3 door1 = Vector3.zero;
			Vector3 door2 = Vector3.zero;
			float newRot1;
			float newRot2;

			if(doorNegative != null)
			{
				door1 = doorNegative.localRotation.eulerAngles;
			}
			if(doorPositive != null)
			{
				door2 = doorPositive.localRotation.eulerAngles;
			}

			if (isOpened)
            {
				if(doorNegative != null)
				{
					// At 100 degrees per second, a 60 fps frame adds about 1.67 degrees, so a full
					// 85-degree swing takes 0.85 seconds.
					newRot1 = door1.y - Time.deltaTime * speed;
					relative += Time.deltaTime * speed;
					// An overshoot snaps the leaf to its closed yaw minus 85 and ends the swing.
					if (relative > max) {
						newRot1 = door1_0 - max;
						relative = max;
                        inProcess = false;
					}
					doorNegative.localRotation = Quaternion.Euler (door1.x, newRot1, door1.z);
				}
				if(doorPositive != null)
				{
					newRot2 = door2.y + Time.deltaTime * speed;
					// The negative leaf already advanced relative this frame, so it is advanced
					// here only for a lone positive leaf.
					if(doorNegative == null)
						relative += Time.deltaTime * speed;
					if (relative >= max) {
						newRot2 = door2_0 + max;
						relative = max;
                        inProcess = false;
					}
					doorPositive.localRotation = Quaternion.Euler (door2.x, newRot2, door2.z);
				}
			} else
            {
				// Closing mirrors opening with the directions reversed, snapping back to the
				// stored closed yaw once relative drops below zero.
				if(doorNegative != null)
				{
					newRot1 = door1.y + Time.deltaTime * speed;
					relative -= Time.deltaTime * speed;
					if (relative < 0) {
						newRot1 = door1_0;
						relative = 0;
                        inProcess = false;
					}
					doorNegative.localRotation = Quaternion.Euler (door1.x, newRot1, door1.z);
				}
				if(doorPositive != null)
				{
					newRot2 = door2.y - Time.deltaTime * speed;
					if(doorNegative == null)
						relative -= Time.deltaTime * speed;
					if (relative <= 0) {
						newRot2 = door2_0;
						relative = 0;
                        inProcess = false;
					}
					doorPositive.localRotation = Quaternion.Euler (door2.x, newRot2, door2.z);
				}
			}
		}
	}

	/// <summary>
	/// Only opens: it ignores locks, and on a door that is already open it does nothing and plays
	/// no sound.
	/// </summary>
	public override void Trigger () {
        if (isOpened) {
			return;
		}
		PlayAudioOpenDoor ();
		isOpened = true;
		inProcess = true;
    }


	/// <summary>
	/// Moves the door only when it is unlocked and currently in the opposite state, yet plays the
	/// open or close sound regardless. Returns whether the door is unlocked, not whether it moved.
	/// </summary>
	public bool BotTrigger(bool toOpen = true) {
		if (!lockedForever && !locked && isOpened == !toOpen) {
			isOpened = toOpen;
			inProcess = true;
		}

		if (lockedForever || locked) {
			PlayAudioLockedDoor ();
		} else {
			if (toOpen) {
				PlayAudioOpenDoor ();
			} else {
				PlayAudioCloseDoor ();
			}
		}

		return !lockedForever && !locked;
	}

	/// <summary>
	/// Permanently locked doors always refuse, with a sound, a tutorial hint and an on-screen
	/// message.
	/// </summary>
	public void PlayerTrigger() {
		if (lockedForever) {
			PlayAudioLockedDoor ();
			TutorialManager.Instance.ShowDoorLocked ();
			GameManager.Instance.msgDoorLocked.SetActive(true);
			return;
		}
		if (locked) {
			// Holding the key unlocks the door for good and falls through to the toggle below, so
			// the same press opens it and raises OpenDoorPosition a second time.
			if (opensMe.isPickedUp) {
				PlayAudioUnlockDoor ();
				locked = false;
				GameManager.Instance.msgDoorUnlocked.SetActive(true);
				DoorsManager.Instance.OpenDoorPosition (transform);
			} else {
				PlayAudioLockedDoor ();
				TutorialManager.Instance.ShowDoorLocked ();
				GameManager.Instance.msgDoorLocked.SetActive(true);

			}
		}
		// Toggling during a swing reverses it from the current angle, because relative continues
		// from where it stopped.
		if (!locked) {
			isOpened = !isOpened;
			if (isOpened) {
				PlayAudioOpenDoor ();
				DoorsManager.Instance.OpenDoorPosition (transform);
			} else {
				PlayAudioCloseDoor ();
			}
			inProcess = true;
		}
	}

	/// <summary>
	/// Each sound helper stops any leaf source that reports playing, then plays the matching
	/// DoorsManager clip once on every leaf's source.
	/// </summary>
	private void PlayAudioOpenDoor() {
		foreach (AudioSource sound in soundDoor) {
			if (sound.isPlaying)
				sound.Stop ();
			sound.PlayOneShot (DoorsManager.Instance.door_open);
		}
	}
	private void PlayAudioCloseDoor() {
		foreach (AudioSource sound in soundDoor) {
			if (sound.isPlaying)
				sound.Stop ();
			sound.PlayOneShot (DoorsManager.Instance.door_close);
		}
	}
	private void PlayAudioLockedDoor() {
		foreach (AudioSource sound in soundDoor) {
			if (sound.isPlaying)
				sound.Stop ();
			sound.PlayOneShot (DoorsManager.Instance.locked_door);
		}
	}
	private void PlayAudioUnlockDoor() {
		foreach (AudioSource sound in soundDoor) {
			if (sound.isPlaying)
				sound.Stop ();
			sound.PlayOneShot (DoorsManager.Instance.unlock_door);
		}
	}
}
