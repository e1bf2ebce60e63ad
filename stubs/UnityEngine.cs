// Stand-in for the Unity engine (namespace UnityEngine): not Unity, but a plain engine that loads the
// scenes a host builds in code, sends the scripts their messages and steps frames, with only the
// members the game's scripts call. EngineHost, at the end, holds what only the host and tests use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name;
		public string name { get { return this is Component c ? c.gameObject.name : _name; } set { if (this is Component c) c.gameObject.name = value; else _name = value; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return a ? (bool)b && ReferenceEquals(a, b) : !b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.objects.Where(g => Engine.InScene(g) && g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T clone = Engine.Clone(original, out GameObject root);
			root.transform.position = position;
			root.transform.rotation = rotation;
			Engine.Refresh(root);
			return clone;
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			T clone = Engine.Clone(original, out GameObject root);
			root.transform.SetParent(parent, worldPositionStays);
			Engine.Refresh(root);
			return clone;
		}

		public static void Destroy(Object obj) { Engine.toDestroy.Add(obj); }
		public static void DestroyImmediate(Object obj) { Engine.Destroy(obj); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly List<IDisposable> disposables = new List<IDisposable>();
		internal bool prefab;
		bool _active = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }

		public GameObject(string name = "GameObject", params Type[] components)
		{
			this.name = name;
			transform = (Transform)Engine.Attach(this, components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
			Engine.objects.Add(this);
			foreach (Type t in components.Where(t => t != typeof(RectTransform)))
				AddComponent(t);
		}

		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy { get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (_active == value) return;
			_active = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = Engine.Attach(this, type);
			Engine.Refresh(this);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>()
		{
			if (!activeInHierarchy) return new T[0];
			return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
				foreach (T c in t.gameObject.components.OfType<T>()) return c;
			return default(T);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.objects.FirstOrDefault(g => Engine.InScene(g) && g.activeInHierarchy && g.tag == tag);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool awoken, live, started;
		internal bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set { if (_enabled == value) return; _enabled = value; Engine.Refresh(gameObject); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
	}

	public class Transform : Component
	{
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Transform parent { get { return _parent; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			if (_parent != null) _parent.children.Remove(this);
			_parent = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays) { position = pos; rotation = rot; }
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
			set { localPosition = _parent == null ? value : _parent.rotation.Unrotate(value - _parent.position); }
		}

		public Quaternion rotation
		{
			// World rotation here adds the Euler angles of the parent and the local rotation. That
			// matches Unity's quaternion product only when one of them is the identity or both
			// turn about the y axis alone. The setter below subtracts them in the same way.
			get { return _parent == null ? localRotation : Quaternion.Euler(_parent.rotation.eulerAngles + localRotation.eulerAngles); }
			set { localRotation = _parent == null ? value : Quaternion.Euler(value.eulerAngles - _parent.rotation.eulerAngles); }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public void LookAt(Transform target)
		{
			Vector3 d = target.position - position;
			rotation = Quaternion.Euler(-Mathf.Atan2(d.y, new Vector2(d.x, d.z).magnitude) * Mathf.Rad2Deg, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get; set; }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).magnitude < 1e-4f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override string ToString() { return $"({x:F2}, {y:F2})"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static float Angle(Vector3 from, Vector3 to)
		{
			float d = from.magnitude * to.magnitude;
			return d < 1e-5f ? 0 : (float)(Math.Acos(Mathf.Clamp(Dot(from, to) / d, -1, 1)) * Mathf.Rad2Deg);
		}
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		/// <summary>
		/// Two vectors count as equal when they are less than 1e-4 apart. Unity's operator uses a
		/// tighter bound of about 1e-5, so points that differ by, say, 5e-5 are equal here but not
		/// in Unity.
		/// </summary>
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-4f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override string ToString() { return $"({x:F2}, {y:F2}, {z:F2})"; }
	}

	/// <summary>A rotation that keeps its Euler angles (degrees), applied in Unity's order: z, then x, then y.</summary>
	public struct Quaternion
	{
		Vector3 euler;
		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Euler(float x, float y, float z) { return Euler(new Vector3(x, y, z)); }
		/// <summary>
		/// Keeps the Euler angles themselves, each wrapped into [0, 360), so eulerAngles gives back
		/// what was set. Unity derives them from a true quaternion and can return another equal
		/// triple, such as (80, 180, 180) for Euler(100, 0, 0).
		/// </summary>
		public static Quaternion Euler(Vector3 e) { return new Quaternion { euler = new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z)) }; }
		static float Wrap(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
		public Vector3 eulerAngles { get { return euler; } }

		static Vector3 Turn(Vector3 v, int axis, float degrees)
		{
			double r = degrees * Mathf.Deg2Rad, c = Math.Cos(r), s = Math.Sin(r);
			if (axis == 0) return new Vector3(v.x, (float)(c * v.y - s * v.z), (float)(s * v.y + c * v.z));
			if (axis == 1) return new Vector3((float)(c * v.x + s * v.z), v.y, (float)(-s * v.x + c * v.z));
			return new Vector3((float)(c * v.x - s * v.y), (float)(s * v.x + c * v.y), v.z);
		}
		public static Vector3 operator *(Quaternion q, Vector3 v) { return Turn(Turn(Turn(v, 2, q.euler.z), 0, q.euler.x), 1, q.euler.y); }
		internal Vector3 Unrotate(Vector3 v) { return Turn(Turn(Turn(v, 1, -euler.y), 0, -euler.x), 2, -euler.z); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f); } }
		public static Color Lerp(Color x, Color y, float t) { return new Color(Mathf.Lerp(x.r, y.r, t), Mathf.Lerp(x.g, y.g, t), Mathf.Lerp(x.b, y.b, t), Mathf.Lerp(x.a, y.a, t)); }
		public override string ToString() { return $"RGBA({r:F2}, {g:F2}, {b:F2}, {a:F2})"; }
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180), Rad2Deg = (float)(180 / Math.PI);
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0, 1); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with a fixed 0, so every run draws the same numbers until EngineHost.Reset seeds
		/// it anew. Unity seeds its generator differently at each start.
		/// </summary>
		internal static System.Random rng = new System.Random(0);
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
		public static float value { get { return (float)rng.NextDouble(); } }
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		/// <summary>
		/// Scripts cannot set the fixed step here, unlike Unity, where Time.fixedDeltaTime is
		/// writable.
		/// </summary>
		public static float fixedDeltaTime { get; internal set; } = 0.02f;
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Only ints are kept, and only in memory for the life of the process. Unity's PlayerPrefs
		/// also holds floats and strings and saves them to disk.
		/// </summary>
		internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue = 0) { return ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static void DeleteAll() { ints.Clear(); }
	}

	public enum KeyCode { U }

	public static class Input
	{
		internal static bool mouseDown, mouseUp;
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// Only the left button (0) is tracked. Any other button always answers false, unlike
		/// Unity.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
	}

	public static class Application
	{
		public static string companyName { get; internal set; } = "";
		public static string productName { get; internal set; } = "";
		public static string bundleIdentifier { get; internal set; } = "";
		/// <summary>
		/// Nothing is opened: the address is only recorded in EngineHost.LastUrl and logged, where
		/// Unity hands it to the system.
		/// </summary>
		public static void OpenURL(string url) { EngineHost.LastUrl = url; Debug.Log("OpenURL " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Write(message + ""); }
		public static void LogError(object message) { EngineHost.Write("Error: " + message); }
	}

	public class Collider : Component
	{
		/// <summary>The stand-in's own shape: a sphere of this radius around its object.</summary>
		public float radius = 0.5f;
		/// <summary>
		/// The stub sends trigger messages between overlapping spheres at each fixed step even when
		/// no Rigidbody is on either object. Unity requires a Rigidbody on at least one of the
		/// pair.
		/// </summary>
		public bool isTrigger;
		public bool enabled = true;
		internal bool Working { get { return enabled && !destroyed && Engine.InScene(gameObject) && gameObject.activeInHierarchy; } }
	}

	public class CharacterController : Collider { }

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class LayerMask
	{
		/// <summary>
		/// Layers are numbered from 0 in the order EngineHost.Layer adds them. A first user layer
		/// therefore gets index 1, where Unity reserves built-in layers and starts user layers at
		/// 8.
		/// </summary>
		internal static readonly List<string> names = new List<string> { "Default" };
		public static int GetMask(params string[] layerNames) { return layerNames.Select(n => names.IndexOf(n)).Where(i => i >= 0).Aggregate(0, (m, i) => m | 1 << i); }
	}

	public static class Physics
	{
		/// <summary>The nearest collider on the mask that the ray enters within maxDistance; one it starts inside is passed.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = ~0)
		{
			hitInfo = new RaycastHit { distance = float.PositiveInfinity };
			foreach (Collider c in Engine.Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
			{
				Vector3 to = c.transform.position - ray.origin;
				float along = Vector3.Dot(to, ray.direction), off2 = to.magnitude * to.magnitude - along * along, r2 = c.radius * c.radius;
				if (to.magnitude <= c.radius || along < 0 || off2 > r2) continue;
				float d = along - (float)Math.Sqrt(r2 - off2);
				if (d <= maxDistance && d < hitInfo.distance) hitInfo = new RaycastHit { collider = c, distance = d };
			}
			return hitInfo.collider != null;
		}
	}

	public class Light : Behaviour { }
	public class Camera : Behaviour
	{
		public static Camera main { get { GameObject g = GameObject.FindGameObjectWithTag("MainCamera"); return g ? g.GetComponent<Camera>() : null; } }
	}
	public class Renderer : Component
	{
		public bool enabled = true;
		/// <summary>
		/// A plain field that returns the same Material it was given. Unity's renderer.material
		/// getter makes and returns a per-renderer copy of the material.
		/// </summary>
		public Material material;
	}
	public class Material : Object { }
	public class AudioClip : Object { }
	public class Sprite : Object { }

	public class AudioSource : Behaviour
	{
		internal AudioClip lastPlayed;
		public AudioClip clip;
		/// <summary>
		/// Play sets this and only Stop clears it, so it stays true forever. Unity clears it when
		/// the clip ends. PlayOneShot never sets it.
		/// </summary>
		public bool isPlaying { get; private set; }
		public void PlayOneShot(AudioClip clip) { lastPlayed = clip; }
		public void Play() { lastPlayed = clip; isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Animator : Behaviour
	{
		internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public float speed = 1f;
		public void SetBool(string name, bool value) { values[name] = value; }
		public void SetFloat(string name, float value) { values[name] = value; }
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve
	{
		readonly Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }
		/// <summary>
		/// Interpolates in straight lines between neighbouring keys, while Unity follows the keys'
		/// tangents. For keys (0,0) and (1,10), time 0.25 gives 2.5. Times outside the keys give
		/// the first or last value.
		/// </summary>
		public float Evaluate(float time)
		{
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}

	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }
	public class ExecuteInEditMode : Attribute { }
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	public class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } public string fileName { get; set; } }

	/// <summary>The engine's inner workings: objects, messages, frames, triggers and clones.</summary>
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		internal static bool loading;
		internal static string pendingScene;
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static bool InScene(GameObject g) { return !g.destroyed && !g.prefab; }

		internal static Component Attach(GameObject g, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = g;
			g.components.Add(c);
			return c;
		}

		internal static void Send(Component target, string message, params object[] args)
		{
			var key = (target.GetType(), message);
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = target.GetType(); m == null && t != null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
				methods[key] = m;
			}
			try { m?.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException.GetType().Name + " in " + target.GetType().Name + "." + message + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace.Split('\n')[0]); }
		}

		static IEnumerable<GameObject> Tree(GameObject g) { return new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject))); }

		/// <summary>Sends Awake, OnEnable and OnDisable as the hierarchy's state asks.</summary>
		internal static void Refresh(GameObject root)
		{
			foreach (GameObject g in Tree(root).ToList())
				foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
				{
					bool on = !loading && !b.destroyed && InScene(g) && g.activeInHierarchy;
					if (on && !b.awoken) { b.awoken = true; Send(b, "Awake"); on = !b.destroyed && g.activeInHierarchy; }
					bool live = on && b.awoken && b.enabled;
					if (live == b.live) continue;
					b.live = live;
					Send(b, live ? "OnEnable" : "OnDisable");
				}
		}

		internal static void Destroy(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject g)
			{
				foreach (Transform child in g.transform.children.ToList()) Destroy(child.gameObject);
				foreach (Component c in g.components.ToList()) Destroy(c);
				g.destroyed = true;
				g.transform._parent?.children.Remove(g.transform);
				objects.Remove(g);
				foreach (IDisposable d in g.disposables.ToList()) d.Dispose();
			}
			else if (obj is Component c)
			{
				if (c is Behaviour b && b.live) { b.live = false; Send(b, "OnDisable"); }
				if (c is Behaviour a && a.awoken) Send(a, "OnDestroy");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		internal static void Load(Action build)
		{
			foreach (GameObject g in objects.ToList()) Destroy(g);
			touching.Clear();
			loading = true;
			try { build(); }
			finally { loading = false; }
			foreach (GameObject g in objects.ToList())
				if (g.transform.parent == null) Refresh(g);
		}

		internal static IEnumerable<Behaviour> Live() { return objects.ToList().SelectMany(g => g.components.OfType<Behaviour>().ToList()); }

		internal static void Broadcast(string message)
		{
			foreach (Behaviour b in Live())
				if (b.live && !b.destroyed) Send(b, message);
		}

		internal static IEnumerable<Collider> Colliders() { return objects.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Working).ToList(); }

		/// <summary>Sends OnTriggerEnter / OnTriggerExit for pairs of overlapping colliders of which one is a trigger.</summary>
		internal static void CheckTriggers()
		{
			List<Collider> all = Colliders().ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
					if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject
						&& Vector3.Distance(all[i].transform.position, all[j].transform.position) < all[i].radius + all[j].radius)
						now.Add((all[i], all[j]));
			foreach (var p in now.Where(p => !touching.Contains(p)).ToList()) Touch(p, "OnTriggerEnter");
			foreach (var p in touching.Where(p => !now.Contains(p) && p.Item1.Working && p.Item2.Working).ToList()) Touch(p, "OnTriggerExit");
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Touch((Collider a, Collider b) p, string message)
		{
			foreach (Behaviour x in p.a.gameObject.components.OfType<Behaviour>().ToList()) Send(x, message, p.b);
			foreach (Behaviour x in p.b.gameObject.components.OfType<Behaviour>().ToList()) Send(x, message, p.a);
		}

		internal static T Clone<T>(T original, out GameObject root) where T : Object
		{
			var map = new Dictionary<Object, Object>();
			GameObject src = original as GameObject ?? (original as Component).gameObject;
			root = CloneTree(src, null, map);
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
				for (Type t = pair.Key.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsInitOnly && (t.Assembly == typeof(Engine).Assembly || f.IsPublic && (f.Attributes & FieldAttributes.NotSerialized) == 0 || f.IsDefined(typeof(SerializeField))))
							f.SetValue(pair.Value, MapValue(f.GetValue(pair.Key), map));
			foreach (var pair in map.Where(p => p.Key is Behaviour)) ((Behaviour)pair.Value)._enabled = ((Behaviour)pair.Key)._enabled;
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]) { tag = src.tag, layer = src.layer };
			g.SetActive(src.activeSelf);
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			if (src.transform is RectTransform r) ((RectTransform)g.transform).anchoredPosition = r.anchoredPosition;
			if (parent != null) g.transform.SetParent(parent, false);
			map[src] = g;
			map[src.transform] = g.transform;
			foreach (Component c in src.components.Where(c => !(c is Transform)))
				map[c] = Attach(g, c.GetType());
			foreach (Transform child in src.transform.children) CloneTree(child.gameObject, g.transform, map);
			return g;
		}

		static object MapValue(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array a && !a.GetType().GetElementType().IsPrimitive)
			{
				var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(MapValue(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list) copy.Add(MapValue(e, map));
				return copy;
			}
			return v;
		}
	}

	/// <summary>
	/// The stand-in's own controls, for the host (the example) and the tests only: scenes, frames,
	/// input, screen, what was logged, played and opened, and a reset between tests.
	/// </summary>
	public static class EngineHost
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static float fixedTime;
		public static readonly List<string> Logs = new List<string>();
		public static bool Echo = true;
		public static string LastUrl;

		internal static void Write(string line)
		{
			Logs.Add(line);
			if (Echo) Console.WriteLine(line);
		}

		public static void Register(string name, Action build) { scenes[name] = build; }
		public static void LoadScene(string name) { Load(scenes[name]); }

		/// <summary>Ends the current scene and builds a new one: every object first, then Awake and OnEnable.</summary>
		public static void Load(Action build)
		{
			Engine.pendingScene = null;
			DG.Tweening.DOTween.active.Clear();
			Time.timeSinceLevelLoad = 0;
			Engine.Load(build);
		}

		/// <summary>Keeps an object and its children out of the scene, as a prefab asset is.</summary>
		public static GameObject Prefab(GameObject g)
		{
			g.prefab = true;
			foreach (Transform c in g.transform.children) Prefab(c.gameObject);
			return g;
		}

		/// <summary>The index of a named layer, added when it is new.</summary>
		public static int Layer(string name)
		{
			if (!LayerMask.names.Contains(name)) LayerMask.names.Add(name);
			return LayerMask.names.IndexOf(name);
		}

		/// <summary>One frame of dt real seconds: Start, fixed steps with trigger checks, Update, LateUpdate.</summary>
		public static void Step(float dt = 0.02f)
		{
			if (Engine.pendingScene != null) LoadScene(Engine.pendingScene);
			Time.unscaledDeltaTime = dt;
			Time.unscaledTime += dt;
			Time.realtimeSinceStartup += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.timeSinceLevelLoad += Time.deltaTime;
			for (bool more = true; more;)
			{
				more = false;
				foreach (Behaviour b in Engine.Live())
					if (b.live && !b.started) { b.started = more = true; Engine.Send(b, "Start"); }
			}
			for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime - 1e-5f; fixedTime -= Time.fixedDeltaTime)
			{
				Engine.Broadcast("FixedUpdate");
				Engine.CheckTriggers();
				UniRx.Observable.fixedUpdates.OnNext(0);
			}
			Engine.Broadcast("Update");
			UniRx.Observable.Frame(Time.deltaTime);
			DG.Tweening.DOTween.Step(Time.deltaTime);
			foreach (AI.NavMeshAgent agent in Engine.Live().OfType<AI.NavMeshAgent>())
				if (agent.live) agent.Move(Time.deltaTime);
			Engine.Broadcast("LateUpdate");
			foreach (Object o in Engine.toDestroy.ToList()) Engine.Destroy(o);
			Engine.toDestroy.Clear();
			Input.mouseDown = Input.mouseUp = false;
			Input.keysDown.Clear();
		}

		/// <summary>Steps frames of dt until seconds of real time have passed, or until stop answers true.</summary>
		public static void Run(float seconds, Func<bool> stop = null, float dt = 0.02f)
		{
			for (float t = 0; t < seconds - 1e-4f && (stop == null || !stop()); t += dt) Step(dt);
		}

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
		public static void SetApplication(string company, string product, string bundle)
		{
			Application.companyName = company;
			Application.productName = product;
			Application.bundleIdentifier = bundle;
		}
		public static void Mouse(Vector3 position, bool? press = null)
		{
			Input.mousePosition = position;
			if (press == true) Input.mouseDown = true;
			if (press == false) Input.mouseUp = true;
		}
		public static void PressKey(KeyCode key) { Input.keysDown.Add(key); }

		public static AudioClip LastPlayed(AudioSource source) { return source.lastPlayed; }
		public static object Parameter(Animator animator, string name) { return animator.values.TryGetValue(name, out object v) ? v : null; }

		/// <summary>Ends every object and clears time, prefs, input and logs; Random is seeded anew.</summary>
		public static void Reset(int seed = 0)
		{
			Load(() => { });
			Time.timeScale = 1f;
			Time.unscaledTime = Time.realtimeSinceStartup = fixedTime = 0;
			PlayerPrefs.DeleteAll();
			Random.rng = new System.Random(seed);
			Logs.Clear();
			LastUrl = null;
			Input.mousePosition = Vector3.zero;
			UniRx.Observable.Reset();
		}
	}
}
