// Stand-in for the Unity engine: the frame loop the engine runs, its clock and the screen size.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<string> clicks = new List<string>();
		internal static Touch[] touches = new Touch[0];
		internal static readonly HashSet<int> mouseUp = new HashSet<int>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		// Texts of GUI.Label calls in the latest GUI pass.
		public static List<string> Labels = new List<string>();

		// Runs one frame: pending Starts, Update, LateUpdate, camera renders, OnGUI; then input is cleared and time moves on.
		public static void Frame()
		{
			foreach (MonoBehaviour m in Running(false))
				if (!m.started) { m.started = true; Invoke(m, "Start"); }
			foreach (MonoBehaviour m in Running(true)) Invoke(m, "Update");
			foreach (MonoBehaviour m in Running(true)) Invoke(m, "LateUpdate");
			Camera.RenderAll();
			Labels.Clear();
			foreach (MonoBehaviour m in Running(true)) Invoke(m, "OnGUI");
			clicks.Clear();
			touches = new Touch[0];
			mouseUp.Clear();
			axes.Clear();
			Time.time += Time.deltaTime;
		}

		// Enabled MonoBehaviours on active objects, in add order, checked again as each is reached.
		static IEnumerable<MonoBehaviour> Running(bool started)
		{
			foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray())
				if (!m.destroyed && m.enabled && m.gameObject.activeInHierarchy && (m.started || !started)) yield return m;
		}

		public static void Click(string text) { clicks.Add(text); }

		public static void SetTouches(params Touch[] touches) { Engine.touches = (Touch[])touches.Clone(); }

		public static void SetMouseButtonUp(int button) { mouseUp.Add(button); }

		public static void SetAxis(string name, float value) { axes[name] = value; }

		// Destroys every object and brings the engine back to its starting state.
		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray()) Object.DestroyImmediate(g);
			objects.Clear();
			components.Clear();
			clicks.Clear();
			touches = new Touch[0];
			mouseUp.Clear();
			axes.Clear();
			Labels.Clear();
			Time.time = 0;
			Screen.SetResolution(1024, 768, false);
			RenderTexture.active = null;
			RenderTexture.ResetScreen();
			Resources.Clear();
		}

		internal static IEnumerable<T> ActiveComponents<T>() where T : Component
		{
			return components.OfType<T>().Where(c => c.gameObject.activeInHierarchy).ToList();
		}

		// Calls the named instance method (public or private, declared on the type or a base) taking that many arguments.
		internal static bool Invoke(Component c, string method, params object[] args)
		{
			args = args ?? new object[] { null };
			var key = (c.GetType(), method, args.Length);
			if (!methods.TryGetValue(key, out MethodInfo mi))
			{
				for (Type t = key.Item1; t != null && mi == null; t = t.BaseType)
					mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
				methods[key] = mi;
			}
			if (mi == null) return false;
			try { mi.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
			return true;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get { return 1f / 30f; } }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}
}
