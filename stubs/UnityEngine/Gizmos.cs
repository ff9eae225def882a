// Stand-in of the Unity runtime: UnityEngine.Gizmos. Draws nothing: each line drawn is kept in Lines, in order,
// for tests to read; clear it before the drawing looked at.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Gizmos
	{
		/// <summary>A line drawn: its ends and the gizmo colour at the time.</summary>
		public struct Line
		{
			public Vector3 from;
			public Vector3 to;
			public Color color;
		}

		/// <summary>Every line drawn so far.</summary>
		public static readonly List<Line> Lines = new List<Line>();

		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
			Lines.Add(new Line { from = from, to = to, color = color });
		}
	}
}
