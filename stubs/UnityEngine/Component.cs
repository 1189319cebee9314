// Stand-in for the Unity engine: game objects, components, behaviours and their life cycle.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }
		public GameObject gameObject { get { return this; } }
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Engine.objects.Add(this);
			transform = new Transform { gameObject = this };
			this.components.Add(transform);
			Engine.components.Add(transform);
			foreach (Type t in components) AddComponent(t);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) { ChangeActive(() => activeSelf = value); }

		public void SetActiveRecursively(bool value)
		{
			ChangeActive(() => { foreach (Transform t in transform.GetComponentsInChildren<Transform>(true)) t.gameObject.activeSelf = value; });
		}

		// Runs a change, then wakes/enables or disables every object of this subtree whose activeInHierarchy changed.
		internal void ChangeActive(Action change)
		{
			GameObject[] nodes = transform.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
			bool[] was = nodes.Select(g => g.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < nodes.Length; i++)
			{
				if (nodes[i].activeInHierarchy == was[i]) continue;
				foreach (Component c in nodes[i].components.ToArray())
				{
					if (was[i]) { if (c is MonoBehaviour m && m.enabled) Engine.Invoke(c, "OnDisable"); }
					else c.Wake();
				}
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className)
		{
			Type t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
				.FirstOrDefault(x => x.Name == className && typeof(Component).IsAssignableFrom(x));
			if (t != null) return AddComponent(t);
			Debug.LogError("AddComponent: no component class named " + className);
			return null;
		}

		static Type[] Types(System.Reflection.Assembly a)
		{
			try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.components.Add(c);
			if (activeInHierarchy) c.Wake();
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			list.AddRange(components.OfType<T>());
			foreach (Transform child in transform.children) child.gameObject.Collect(list, includeInactive);
		}

		public void SendMessage(string methodName) { Send(methodName, new object[0]); }
		public void SendMessage(string methodName, object value) { Send(methodName, new[] { value }); }

		void Send(string method, object[] args)
		{
			bool any = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour) any |= Engine.Invoke(c, method, args) || args.Length > 0 && Engine.Invoke(c, method);
			if (!any) Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

		/// <summary>
		/// A tag that no object carries gives an empty array here, and so does an undefined tag,
		/// unlike Unity, which throws for a tag not defined in its tag manager.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		internal bool awoken, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		// Awake once, then OnEnable, when the object becomes active in the hierarchy.
		internal void Wake()
		{
			if (!(this is MonoBehaviour m)) return;
			if (!awoken) { awoken = true; Engine.Invoke(this, "Awake"); }
			if (m.enabled && !destroyed && gameObject.activeInHierarchy) Engine.Invoke(this, "OnEnable");
		}

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }

		public Camera camera { get { return gameObject.camera; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Light light { get { return gameObject.light; } }
		public GUIText guiText { get { return gameObject.guiText; } }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (awoken && gameObject.activeInHierarchy) Engine.Invoke(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }
	}

	public class GUIText : Behaviour
	{
		public string text;
	}
}
