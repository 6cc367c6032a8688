// Stand-in for UnityEngine.Debug: log lines to the console; drawing and breaks do nothing.
using System;
namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// This is settable here and starts true, whereas Unity's is read-only and follows the
		/// build.
		/// </summary>
		public static bool isDebugBuild { get; set; } = true;
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void Break() { }
		public static void DebugBreak() { }
	}
}
