// Stand-in for the Unity engine: immediate-mode GUI; nothing is drawn, clicks come from Engine.Click.
namespace UnityEngine
{
	public class GUI
	{
		/// <summary>
		/// True once per Engine.Click of this text; Unity reacts to real mouse presses.
		/// </summary>
		public static bool Button(Rect position, string text) { return Engine.clicks.Remove(text); }
		public static bool Toggle(Rect position, bool value, string text) { return Engine.clicks.Remove(text) ? !value : value; }
		public static void Label(Rect position, string text) { Engine.Labels.Add(text); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, text); }
	}

	public class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) { return Engine.clicks.Remove(text); }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}

	public sealed class GUILayoutOption { }

	public class GUIStyle
	{
		public int fontSize;
	}
}
