using UnityEngine;

/// <summary>
/// At a monster's eyes: sees the player within viewDistance and half of viewAngle of its forward,
/// when nothing stands in between.
/// </summary>
public class MonsterVision : MonoBehaviour {

	public float viewDistance = 15f;
	public float viewAngle = 120f;

	/// <summary>
	/// visionCheck is passed on by the callers, which all pass false; it changes nothing here.
	/// </summary>
	public bool CheckForPlayer(bool visionCheck)
	{
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (player == null) return false;

		Vector3 toPlayer = player.transform.position - transform.position;
		if (toPlayer.magnitude > viewDistance || Vector3.Angle(transform.forward, toPlayer) > viewAngle / 2f)
			return false;

		// A hideout's collider, or any other, reached before the player's hides the player.
		RaycastHit hit;
		return Physics.Raycast(new Ray(transform.position, toPlayer), out hit, viewDistance)
			&& hit.collider.GetComponentInParent<PlayerMovement>() != null;
	}
}
