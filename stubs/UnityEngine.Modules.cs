// Stand-in for the Unity engine's UI, AI (navigation), SceneManagement and Events modules: plain
// components that keep what the scripts set, an agent that walks straight to its destination, and
// scene loads handed to the stand-in engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = new Color(1, 1, 1);
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}

	public class Slider : Behaviour
	{
		public float value;
	}

	public class Shadow : Behaviour
	{
		public Color effectColor;
		public Vector2 effectDistance;
	}

	public class Outline : Shadow { }
}

namespace UnityEngine.AI
{
	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public static class NavMesh
	{
		/// <summary>The whole floor is walkable: the point itself is on the mesh.</summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}
	}

	public class NavMeshObstacle : Behaviour { }

	/// <summary>Moves its object straight toward the destination at speed each frame, turned to face the way it goes.</summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float radius = 0.5f;
		Vector3 destination, moved;
		bool held;

		public bool hasPath { get; private set; }
		public bool pathPending { get { return false; } }
		public Vector3 pathEndPosition { get { return destination; } }

		/// <summary>Set to zero, it holds the agent for this frame.</summary>
		public Vector3 velocity
		{
			get { return moved; }
			set { held = value == Vector3.zero; moved = value; }
		}

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			hasPath = true;
			return true;
		}

		public void ResetPath() { hasPath = false; }

		internal void Move(float dt)
		{
			Vector3 way = destination - transform.position;
			if (held || !hasPath || dt <= 0) { held = false; moved = Vector3.zero; return; }
			if (way.magnitude <= speed * dt) { transform.position = destination; hasPath = false; moved = Vector3.zero; return; }
			transform.position += way.normalized * speed * dt;
			moved = way.normalized * speed;
			if (new Vector2(way.x, way.z).magnitude > 1e-4f)
				transform.rotation = Quaternion.Euler(0, Mathf.Atan2(way.x, way.z) * Mathf.Rad2Deg, 0);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Ends the current scene and loads the one the host registered under that name, at the next frame.</summary>
		public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
}
