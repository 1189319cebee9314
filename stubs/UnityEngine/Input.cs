// Stand-in for the Unity engine: touch, mouse and axis input, given by the host through Engine for one frame.
namespace UnityEngine
{
	public static class Input
	{
		public static int touchCount { get { return Engine.touches.Length; } }
		public static Touch[] touches { get { return (Touch[])Engine.touches.Clone(); } }
		public static Touch GetTouch(int index) { return Engine.touches[index]; }
		public static bool GetMouseButtonUp(int button) { return Engine.mouseUp.Contains(button); }
		public static float GetAxis(string axisName) { return Engine.axes.TryGetValue(axisName, out float v) ? v : 0; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; }
		public Vector2 deltaPosition { get; }
		public TouchPhase phase { get; }

		public Touch(TouchPhase phase, Vector2 position, Vector2 deltaPosition)
		{
			this.phase = phase;
			this.position = position;
			this.deltaPosition = deltaPosition;
		}
	}
}
