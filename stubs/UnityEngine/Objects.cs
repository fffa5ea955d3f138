// Stand-in for the Unity engine (UnityEngine): objects, components, coroutines and the host loop
// that Unity runs for the game's scripts. Only what the scripts and the example host call; Unity
// itself is not rebuilt here.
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

		public virtual string name { get; set; }

		public static void Destroy (Object obj)
		{
			if (obj) {
				Host.destroyQueue.Add (obj);
			}
		}

		public static void DestroyImmediate (Object obj)
		{
			if (obj) {
				obj.DestroyNow ();
			}
		}

		public static void DontDestroyOnLoad (Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go) {
				// Marks the root of any object passed, where Unity's DontDestroyOnLoad works only
				// on root objects.
				go.transform.root.gameObject.persistent = true;
			}
		}

		internal virtual void DestroyNow ()
		{
			destroyed = true;
		}

		// A destroyed object compares equal to null, as in Unity.
		public static implicit operator bool (Object obj)
		{
			return !ReferenceEquals (obj, null) && !obj.destroyed;
		}

		public static bool operator == (Object a, Object b)
		{
			if (!a || !b) {
				return !a && !b;
			}
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals (object other)
		{
			return other is Object o ? this == o : other == null && !this;
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		internal bool persistent;
		bool active = true;
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;

		public GameObject (string name = "New Game Object")
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add (transform);
			Host.objects.Add (this);
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (!destroyed && was != activeInHierarchy) {
				Host.Activate (this, activeInHierarchy);
			}
		}

		public T GetComponent<T> ()
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T AddComponent<T> () where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add (component);
			if (activeInHierarchy) {
				Host.Wake (component);
			}
			return component;
		}

		public static GameObject Find (string name)
		{
			// Matches the whole name only; unlike Unity, a name containing '/' is not read as a
			// path through the hierarchy.
			return Host.objects.FirstOrDefault (o => o.name == name && o.activeInHierarchy);
		}

		public void SendMessage (string methodName)
		{
			if (activeInHierarchy) {
				foreach (Component component in components.ToArray ()) {
					// A component without the method is skipped silently, where Unity's
					// SendMessage by default logs an error when no component receives it.
					Host.Send (component, methodName);
				}
			}
		}

		internal override void DestroyNow ()
		{
			if (destroyed) {
				return;
			}
			foreach (Transform child in transform.children.ToArray ()) {
				child.gameObject.DestroyNow ();
			}
			if (activeInHierarchy) {
				Host.Activate (this, false);
			}
			destroyed = true;
			foreach (Component component in components.ToArray ()) {
				component.DestroyNow ();
			}
			transform.SetParent (null);
			Host.objects.Remove (this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Transform transform {
			get { return gameObject.transform; }
		}

		public string tag {
			get { return gameObject.tag; }
		}

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}

		internal override void DestroyNow ()
		{
			if (destroyed) {
				return;
			}
			if (this is MonoBehaviour behaviour && behaviour.awoken) {
				if (!gameObject.destroyed && gameObject.activeInHierarchy) {
					Host.Send (this, "OnDisable");
				}
				Host.Send (this, "OnDestroy");
			}
			gameObject.components.Remove (this);
			destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here: unlike Unity, changing it calls neither OnEnable nor OnDisable.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { routine = routine, owner = this };
			Host.coroutines.Add (coroutine);
			Host.Step (coroutine);
			return coroutine;
		}

		public void StopAllCoroutines ()
		{
			Host.coroutines.RemoveAll (c => c.owner == this);
		}

		public void Invoke (string methodName, float time)
		{
			Host.invokes.Add (new Host.Invocation { owner = this, method = methodName, at = Time.time + time });
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform> ();
		public Transform parent { get; private set; }
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Vector3 position {
			// Adds the parent's position only; Unity also applies the parent's rotation and scale.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Transform root {
			get { return parent == null ? this : parent.root; }
		}

		public void SetParent (Transform newParent)
		{
			parent?.children.Remove (this);
			// Keeps localPosition, so the world position moves with the new parent; Unity's
			// SetParent keeps the world position by default.
			parent = newParent;
			newParent?.children.Add (this);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal object current;
		internal float resumeAt;
		internal int frame;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	/// <summary>
	/// What Unity does for the scripts each frame: Awake/OnEnable on creation or activation, Start
	/// before the first Update, Update, Invoke, coroutines, then the deferred Destroy calls and the
	/// scene load asked for in the frame. The example host drives it.
	/// </summary>
	public static class Host
	{
		internal class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float at;
		}

		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<Object> destroyQueue = new List<Object> ();
		internal static List<Coroutine> coroutines = new List<Coroutine> ();
		internal static List<Invocation> invokes = new List<Invocation> ();
		static List<Action> later = new List<Action> ();
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo> ();

		public static int frameCount { get; private set; }

		/// <summary>Every live object, for the host's own display.</summary>
		public static IEnumerable<GameObject> Objects {
			get { return objects.Where (o => o.activeInHierarchy); }
		}

		/// <summary>Runs an action at the next frame, as a plug-in's callback would arrive.</summary>
		internal static void Later (Action action)
		{
			later.Add (action);
		}

		public static void Frame ()
		{
			frameCount++;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour behaviour in Behaviours ().Where (b => !b.started).ToList ()) {
				if (behaviour && behaviour.gameObject.activeInHierarchy) {
					behaviour.started = true;
					Send (behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in Behaviours ().Where (b => b.started).ToList ()) {
				if (behaviour && behaviour.gameObject.activeInHierarchy) {
					Send (behaviour, "Update");
				}
			}
			foreach (Invocation invocation in invokes.Where (i => i.at <= Time.time).ToList ()) {
				invokes.Remove (invocation);
				if (invocation.owner) {
					Send (invocation.owner, invocation.method);
				}
			}
			List<Action> actions = later;
			later = new List<Action> ();
			foreach (Action action in actions) {
				action ();
			}
			foreach (Coroutine coroutine in coroutines.ToList ()) {
				if (coroutine.frame < frameCount && Ready (coroutine)) {
					Step (coroutine);
				}
			}
			foreach (Object obj in destroyQueue.ToList ()) {
				obj.DestroyNow ();
			}
			destroyQueue.Clear ();
			SceneManagement.SceneManager.LoadPending ();
		}

		/// <summary>Runs frames until the given seconds of game time have passed.</summary>
		public static void Run (float seconds)
		{
			float end = Time.time + seconds;
			while (Time.time < end - Time.deltaTime / 2) {
				Frame ();
			}
		}

		/// <summary>Forgets every object, as a new launch of the app would.</summary>
		public static void Reset ()
		{
			foreach (GameObject go in objects) {
				go.destroyed = true;
				go.components.ForEach (c => c.destroyed = true);
			}
			objects.Clear ();
			destroyQueue.Clear ();
			coroutines.Clear ();
			invokes.Clear ();
			later.Clear ();
			SceneManagement.SceneManager.Reset ();
		}

		static IEnumerable<MonoBehaviour> Behaviours ()
		{
			return objects.ToList ().SelectMany (o => o.components.OfType<MonoBehaviour> ()).Where (b => b.awoken && b.enabled);
		}

		internal static void Wake (Component component)
		{
			if (component is MonoBehaviour behaviour && !behaviour.awoken) {
				behaviour.awoken = true;
				Send (behaviour, "Awake");
				if (behaviour && behaviour.gameObject.activeInHierarchy) {
					Send (behaviour, "OnEnable");
				}
			}
		}

		internal static void Activate (GameObject go, bool on)
		{
			foreach (Component component in go.components.ToArray ()) {
				if (!on) {
					Send (component, "OnDisable");
				} else if (component is MonoBehaviour behaviour && !behaviour.awoken) {
					Wake (component);
				} else {
					Send (component, "OnEnable");
				}
			}
			foreach (Transform child in go.transform.children.ToArray ()) {
				if (child.gameObject.activeSelf) {
					Activate (child.gameObject, on);
				}
			}
			if (!on) {
				coroutines.RemoveAll (c => c.owner.gameObject == go);
			}
		}

		/// <summary>Calls an engine message found on the component's type or its base types.</summary>
		internal static void Send (Component component, string message)
		{
			Type type = component.GetType ();
			if (!messages.TryGetValue ((type, message), out MethodInfo method)) {
				for (Type t = type; method == null && t != null; t = t.BaseType) {
					method = t.GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
				}
				messages [(type, message)] = method;
			}
			if (method != null && component) {
				try {
					method.Invoke (component, null);
				} catch (TargetInvocationException e) {
					Debug.LogException (e.InnerException);
				}
			}
		}

		static bool Ready (Coroutine coroutine)
		{
			if (coroutine.current is WaitForSeconds) {
				return Time.time >= coroutine.resumeAt;
			}
			if (coroutine.current is Coroutine inner) {
				return inner.done;
			}
			return true;
		}

		internal static void Step (Coroutine coroutine)
		{
			coroutine.frame = frameCount;
			try {
				if (coroutine.owner && coroutine.routine.MoveNext ()) {
					coroutine.current = coroutine.routine.Current;
					if (coroutine.current is IEnumerator nested) {
						coroutine.current = coroutine.owner.StartCoroutine (nested);
					} else if (coroutine.current is WaitForSeconds wait) {
						coroutine.resumeAt = Time.time + wait.seconds;
					}
					return;
				}
			} catch (Exception e) {
				Debug.LogException (e);
			}
			coroutine.done = true;
			coroutines.Remove (coroutine);
		}
	}
}
