// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Transform, MonoBehaviour).
// Nothing is drawn and there is no physics: objects, components and messages only, run by Host.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool Alive (Object o)
		{
			return !ReferenceEquals (o, null) && !o.destroyed;
		}

		public static implicit operator bool (Object o)
		{
			return Alive (o);
		}

		// As in Unity, a destroyed object equals null.
		public static bool operator == (Object a, Object b)
		{
			return Alive (a) || Alive (b) ? ReferenceEquals (a, b) : true;
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals (object o)
		{
			return base.Equals (o);
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}

		public static T FindObjectOfType<T> () where T : Object
		{
			foreach (GameObject go in Host.Objects ()) {
				T found = go.activeInHierarchy ? go.GetComponent<T> () : null;
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Destroys at once, while Unity waits until the end of the current frame, so a destroyed
		/// object here is null on the very next line.
		/// </summary>
		public static void Destroy (Object o)
		{
			Component c = o as Component;
			if (c != null) {
				c.destroyed = true;
				c.gameObject.components.Remove (c);
			} else if (o is GameObject)
				((GameObject)o).DestroyTree ();
		}

		public static void DontDestroyOnLoad (Object o)
		{
			GameObject go = o as GameObject ?? ((Component)o).gameObject;
			go.transform.Root ().gameObject.keepOnLoad = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		internal bool keepOnLoad;
		bool active = true;

		public GameObject (string name)
		{
			this.name = name;
			AddComponent<Transform> ();
			Host.objects.Add (this);
		}

		public Transform transform { get { return (Transform)components [0]; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive (bool value)
		{
			if (active == value)
				return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy)
				Host.Activated (this, !was);
		}

		public T GetComponent<T> () where T : class
		{
			foreach (Component c in components)
				if (c is T)
					return c as T;
			return null;
		}

		public T[] GetComponents<T> () where T : class
		{
			return components.FindAll (c => c is T).ConvertAll (c => c as T).ToArray ();
		}

		// Classes with a protected constructor are created too.
		public T AddComponent<T> () where T : Component
		{
			T c = (T)Activator.CreateInstance (typeof(T), true);
			c.gameObject = this;
			components.Add (c);
			if (!Host.building && activeInHierarchy)
				Host.Wake (c as MonoBehaviour);
			return c;
		}

		public void SendMessage (string methodName, object value = null)
		{
			bool received = false;
			foreach (MonoBehaviour b in components.FindAll (c => c is MonoBehaviour))
				received |= Host.Call (b, methodName, value);
			if (!received)
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
		}

		// An absolute path from a root object; only active objects are found, as in Unity.
		public static GameObject Find (string path)
		{
			GameObject go = Host.Find (path);
			return go != null && go.activeInHierarchy ? go : null;
		}

		internal void DestroyTree ()
		{
			foreach (Transform child in transform)
				child.gameObject.DestroyTree ();
			destroyed = true;
			foreach (Component c in components)
				c.destroyed = true;
			Host.objects.Remove (this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public Collider collider { get { return gameObject.GetComponent<Collider> (); } }

		public T GetComponent<T> () where T : class
		{
			return gameObject.GetComponent<T> ();
		}

		public void SendMessage (string methodName, object value = null)
		{
			gameObject.SendMessage (methodName, value);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Host.Step (c);
			return c;
		}

		public void Invoke (string methodName, float time)
		{
			Host.Add (new Coroutine { owner = this, method = methodName, wait = time });
		}

		public static void print (object message)
		{
			Debug.Log (message);
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal float wait;
		internal int frame;
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent {
			get { return parentTransform; }
			// Keeps localPosition, so the world position moves with the new parent; Unity's parent
			// setter keeps the world position instead.
			set {
				if (parentTransform != null)
					parentTransform.children.Remove (this);
				parentTransform = value;
				if (value != null)
					value.children.Add (this);
			}
		}

		// No rotation or scale is applied: the world position is the sum of the local ones.
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Transform Find (string path)
		{
			Transform t = this;
			foreach (string part in path.Split ('/')) {
				t = t.children.Find (c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		internal Transform Root ()
		{
			return parent == null ? this : parent.Root ();
		}

		public IEnumerator GetEnumerator ()
		{
			return children.ToArray ().GetEnumerator ();
		}
	}
}
