/*
 * Moves the player into and out of a hiding spot. StartHiding locks movement and UI, then tweens
 * the player along the routeIn children's positions and yaws over two seconds. On arrival,
 * StopHiding either starts level completion or restores triggers and shows only the reveal button.
 * StartRevealing must come after StartHiding, because it reuses the player and camera offset
 * stored there; it tweens along routeOut and then gives control back.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.AI;

public class HideoutScript : MonoBehaviour {
	
	/// <summary>
	/// A route child's position and Euler angles, captured once in Awake.
	/// </summary>
	private struct hidePoint {
		public Vector3 pos;
		public Vector3 rt;

		public hidePoint(Vector3 pos, Vector3 rt) {
			this.pos = pos;
			this.rt = rt;
		}
	}
	
	public Transform routeIn;
	public Transform routeOut;
	public Transform routeOutAlt;
	public DoorScript nearestDoor;

	private List<hidePoint> inPoints = new List<hidePoint>();
	private List<hidePoint> outPoints = new List<hidePoint>();

	private Transform player;
	private Vector3 cameraOffset;

	private void Awake()
	{
		// Points are read in child order, so the order of the children is the order of the path.
		for(int i=0; i<routeIn.childCount; i++)
		{
			Transform t = routeIn.GetChild(i);
			inPoints.Add(new hidePoint(t.position, t.eulerAngles));
		}
		for(int i=0; i<routeOut.childCount; i++)
		{
			Transform t = routeOut.GetChild(i);
			outPoints.Add(new hidePoint(t.position, t.eulerAngles));
		}
	}

	private void TweenPlayer(List<hidePoint> points, System.Action onComplete, float duration)
	{
		//1. Kill all active tweens
		player.DOKill();		
		
		//2. Create rt sequence
		float rtStepDuration = duration / points.Count;
		int lastStep = 0;
		var rtKeys = new List<hidePoint>() {new hidePoint(player.position, player.eulerAngles)}.Concat(points).Select(pt => new Keyframe(rtStepDuration * (lastStep++), pt.rt.y)).ToArray();

		//3.1 rt rewrite
		for(int i=1; i<rtKeys.Length; i++)
			if(rtKeys[i].value - rtKeys[i-1].value > 180) rtKeys[i].value -= 360;
			else if(rtKeys[i].value - rtKeys[i-1].value < -180) rtKeys[i].value += 360;
		var rtAnim = new AnimationCurve(rtKeys);

		var startEuler = player.eulerAngles;
		// Tweens a value from 0 to duration, so prc is the elapsed seconds fed to the curve; only
		// yaw changes, and pitch and roll keep their starting values.
		DOVirtual.Float(0, duration, duration, (prc) => {
			player.eulerAngles = new Vector3 (startEuler.x, rtAnim.Evaluate (prc), startEuler.z);
		});
		
		//3. Tween
		var posPath = points.Select(x => x.pos + cameraOffset).ToArray();
		// The completion callback runs after the path tween, while the rotation tween runs
		// alongside it for the same duration.
		DOTween.Sequence()
			.Append(player.DOPath(posPath, duration, PathType.CatmullRom, PathMode.Full3D, 10))
			.AppendCallback(() => { onComplete(); });
	}
	
	public void StartHiding(System.Action onCompleteCallback)
	{
		UIManager.Instance.SetActiveAll(false);
		PlayerMovement.Instance.ResetHeadTilt();
		PlayerAudio.Instance.PlayHideout();
		
		//1. Get player data and lock movements
		player = GameObject.FindGameObjectWithTag("Player").transform;
		// Recorded before any movement; both the hiding and revealing tweens reuse it.
		cameraOffset = player.position - Camera.main.transform.position;
		// Controller and movement are turned off so they don't fight the tween; StopRevealing
		// turns them back on.
		player.GetComponent<CharacterController>().enabled  = false;
		player.GetComponent<PlayerMovement>().enabled  = false;
		PlayerTriggers.Instance.gameObject.SetActive(false);
		
		//2. Holders control
		GameManager.Instance.hidingBar.gameObject.SetActive(true);
		
		//3. Routine
		TweenPlayer (inPoints, () => {
			StopHiding();
			onCompleteCallback();
		}, 2f);
	}

	private void StopHiding()
	{
		// When the player is marked for completion, hiding ends the level and control is not
		// returned.
		if(PlayerTriggers.Instance.moveToComplete)
		{
			GameManager.Instance.PreCompleteLevel();
		}
		else
		{
			///1. Unlock
			player.GetComponent<NavMeshObstacle>().enabled = true;
			PlayerTriggers.Instance.gameObject.SetActive(true);
			
			//2. Holders control
			UIManager.Instance.SetActiveAll(true);
			// Only the reveal button is left, with the movement controls hidden while the player
			// stays hidden.
			UIManager.Instance.mobileControl.SetActive(false);
			UIManager.Instance.revealBtn.SetActive(true);		
		}
	}

	public void StartRevealing()
	{
		//1. Get player data and lock movements
		player.GetComponent<NavMeshObstacle>().enabled  = false;
		UIManager.Instance.SetActiveAll(false);
		PlayerAudio.Instance.PlayHideout();
		
		//3. Routine
		TweenPlayer (outPoints, () => { StopRevealing(); }, 2f);
	}
	
	/// <summary>
	/// Restores what StartHiding turned off and hides the hiding bar.
	/// </summary>
	private void StopRevealing()
	{
		UIManager.Instance.SetActiveAll(true);
		player.GetComponent<CharacterController>().enabled  = true;
		player.GetComponent<PlayerMovement>().enabled  = true;
		PlayerTriggers.Instance.gameObject.SetActive(true);
		//2. Holders control
		GameManager.Instance.hidingBar.gameObject.SetActive(false);
	}
}
