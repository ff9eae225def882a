using System.Linq;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>The editor draws gizmos by sending OnDrawGizmos; the stand-in keeps the lines drawn.</summary>
	public class LevelEditorGridTests
	{
		private static LevelEditorGrid NewGrid(bool showGrid)
		{
			Player.Reset();
			Gizmos.Lines.Clear();
			LevelEditorGrid grid = new GameObject("Grid").AddComponent<LevelEditorGrid>();
			grid.ShowGrid = showGrid;
			grid.colorX = Color.red;
			grid.colorY = Color.grey;
			return grid;
		}

		[Fact]
		public void DrawsTileEdgesAroundTheOriginWhenShown()
		{
			NewGrid(true).gameObject.SendMessage("OnDrawGizmos", null, SendMessageOptions.RequireReceiver);

			// Tiles are 2 units centred on even numbers, so the edges are the odd numbers from -99 to 99.
			float[] edges = Enumerable.Range(0, 100).Select(i => -99f + 2f * i).ToArray();
			Gizmos.Line[] rows = Gizmos.Lines.Where(l => l.from.y == l.to.y).ToArray();
			Gizmos.Line[] columns = Gizmos.Lines.Where(l => l.from.x == l.to.x).ToArray();
			Assert.Equal(200, Gizmos.Lines.Count);
			Assert.Equal(edges, rows.Select(l => l.from.y));
			Assert.Equal(edges, columns.Select(l => l.from.x));
			Assert.All(rows, l => Assert.Equal((-1000000f, 1000000f, Color.grey), (l.from.x, l.to.x, l.color)));
			Assert.All(columns, l => Assert.Equal((-1000000f, 1000000f, Color.red), (l.from.y, l.to.y, l.color)));
		}

		[Fact]
		public void DrawsNothingWhenHidden()
		{
			NewGrid(false).gameObject.SendMessage("OnDrawGizmos", null, SendMessageOptions.RequireReceiver);

			Assert.Empty(Gizmos.Lines);
		}
	}
}
