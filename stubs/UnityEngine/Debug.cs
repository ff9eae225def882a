// Stand-in of the Unity runtime: UnityEngine.Debug. Every logged line is kept (Player.Log) and printed to the
// device's output while Player.Run runs; warnings, errors and exceptions carry a prefix saying so.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Debug
	{
		internal static readonly List<string> lines = new List<string>();
		/// <summary>Where the lines are printed as they come (set by Player.Run).</summary>
		internal static TextWriter output;

		public static void Log(object message) => Write("", message);
		public static void LogWarning(object message) => Write("Warning: ", message);
		public static void LogError(object message) => Write("Error: ", message);
		public static void LogError(object message, Object context) => Write("Error: ", message);
		public static void LogException(Exception exception) => Write("Exception: ", exception);

		private static void Write(string prefix, object message)
		{
			string line = prefix + (message ?? "Null");
			lines.Add(line);
			output?.WriteLine(line);
		}
	}
}
