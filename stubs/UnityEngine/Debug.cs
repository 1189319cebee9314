// Stand-in for the Unity engine: the console log and debug rays, written to standard output.
using System;

namespace UnityEngine
{
	public class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogError(object message) { Console.Out.WriteLine(message); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { Console.Out.WriteLine("DrawRay " + start + " " + dir); }
	}
}
