/*
 * Calls every TDebug overload once and expects the log to stay empty, because outside the editor
 * TDebug writes nothing.
 */
using Briteto;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	public class TDebugTests
	{
		[Fact]
		public void LogsNothingOutsideTheEditor()
		{
			Player.Reset();
			GameObject context = new GameObject("Context");

			TDebug.Log("log");
			TDebug.LogWarning("warning");
			TDebug.LogWarning("warning", context);
			TDebug.LogError("error");
			TDebug.LogError("error", context);

			Assert.Empty(Player.Log);
		}
	}
}
