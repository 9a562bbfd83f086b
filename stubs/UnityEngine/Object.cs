// Stand-in for the Unity engine, which is not rebuilt here: objects, components and the frame as Unity runs it,
// with only the members that the game and its start call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be copied here, so a component passed in throws
			// InvalidCastException, where Unity would copy the component's object and return the
			// copied component.
			GameObject copy = ((GameObject)original).copy(null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.roots.Add(copy);
			return copy;
		}

		public static void Destroy(Object obj, float t)
		{
			Engine.destroys.Add((Engine.time + t, (GameObject)obj));
		}

		public static T FindObjectOfType<T>()
		{
			return Engine.all().OfType<T>().FirstOrDefault();
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public Transform transform { get { return (Transform)components[0]; } }

		internal GameObject() { AddComponent<Transform>(); }
		public GameObject(string name) : this() { this.name = name; Engine.roots.Add(this); }

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		internal IEnumerable<GameObject> tree()
		{
			return transform.children.SelectMany(child => child.gameObject.tree()).Prepend(this);
		}

		// A copy with all its components and children, each component with its own materials.
		internal GameObject copy(Transform parent)
		{
			GameObject copy = new GameObject { name = name };
			copy.components.Clear();
			foreach (Component component in components)
			{
				Component clone = component.clone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			copy.transform.parent = parent;
			copy.transform.children = transform.children.Select(child => child.gameObject.copy(copy.transform).transform).ToList();
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.tree().SelectMany(g => g.components).OfType<T>().ToArray(); }

		internal virtual Component clone() { return (Component)MemberwiseClone(); }
	}

	public class Transform : Component
	{
		/// <summary>
		/// A plain field, so a child's position does not follow its parent, unlike Unity's
		/// world-space position.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		internal Transform parent;
		internal List<Transform> children = new List<Transform>();

		/// <summary>
		/// Looks only at direct children with the exact name, while Unity's Find also takes paths
		/// such as a/b.
		/// </summary>
		public Transform Find(string name) { return children.FirstOrDefault(child => child.gameObject.name == name); }

		/// <summary>
		/// The old parent keeps this transform in its children, and a null parent throws, where
		/// Unity would detach the object and make it a root.
		/// </summary>
		public void SetParent(Transform newParent)
		{
			Engine.roots.Remove(gameObject);
			parent = newParent;
			newParent.children.Add(this);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		internal void send(string message, params object[] args)
		{
			MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null && enabled && !gameObject.destroyed)
				method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	// The host's side of the engine: the live scene and its frames.
	public static class Engine
	{
		public static List<GameObject> roots = new List<GameObject>();
		public static List<string> screen = new List<string>();
		internal static float time;
		internal static List<(float at, GameObject obj)> destroys = new List<(float, GameObject)>();

		public static void Reset()
		{
			roots.Clear();
			screen.Clear();
			destroys.Clear();
			Physics.contacts.Clear();
			time = 0;
		}

		// The components of the live objects.
		internal static IEnumerable<Component> all() { return roots.ToList().SelectMany(root => root.tree()).SelectMany(g => g.components); }

		// One frame: Start, FixedUpdate, the contacts, Update, LateUpdate, OnGUI for the input events and again to paint, then the due Destroys.
		public static void Frame()
		{
			List<MonoBehaviour> live = all().OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour behaviour in live.Where(b => b.enabled && !b.started))
			{
				behaviour.started = true;
				behaviour.send("Start");
			}
			foreach (MonoBehaviour behaviour in live) behaviour.send("FixedUpdate");
			Physics.step();
			foreach (MonoBehaviour behaviour in live) behaviour.send("Update");
			foreach (MonoBehaviour behaviour in live) behaviour.send("LateUpdate");
			foreach (MonoBehaviour behaviour in live) behaviour.send("OnGUI");
			screen.Clear();
			Input.clicked = false;
			GUI.pressed = GUI.typed = null;
			foreach (MonoBehaviour behaviour in live) behaviour.send("OnGUI");
			time += 0.02f;
			foreach (var due in destroys.Where(d => d.at <= time).ToList())
			{
				destroys.Remove(due);
				due.obj.destroyed = true;
				roots.Remove(due.obj);
				due.obj.transform.parent?.children.Remove(due.obj.transform);
			}
		}
	}
}
