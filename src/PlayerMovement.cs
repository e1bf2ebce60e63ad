using UnityEngine;

public class PlayerMovement : MonoBehaviour {

	private static PlayerMovement _instance;

	public static PlayerMovement Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<PlayerMovement>();
			return _instance;
		}
	}

	/// <summary>
	/// What the camera turns to when the player dies; set by the monster that catches the player.
	/// </summary>
	public Transform cameraTarget;

	/// <summary>
	/// Stops the player, turns the camera to cameraTarget when one is set, and ends the game.
	/// </summary>
	public void Die()
	{
		enabled = false;
		if (cameraTarget != null)
			Camera.main.transform.LookAt(cameraTarget);
		GameManager.Instance.GameOver();
	}

	public void ResetHeadTilt()
	{
		Vector3 head = Camera.main.transform.localRotation.eulerAngles;
		Camera.main.transform.localRotation = Quaternion.Euler(0f, head.y, head.z);
	}
}
