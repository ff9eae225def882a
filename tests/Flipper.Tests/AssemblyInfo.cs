using System;
using System.IO;
using System.Runtime.CompilerServices;

// The engine stand-in is global state: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Flipper.Tests
{
	internal static class TestSetup
	{
		/// <summary>Runs as the test assembly loads, before anything touches PlayerPrefs: the game's data goes to a
		/// temp folder of this run.</summary>
		[ModuleInitializer]
		internal static void UseTempDataFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), "flipper-tests-" + Environment.ProcessId);
			Directory.CreateDirectory(folder);
			Environment.SetEnvironmentVariable("FLIPPER_DATA", folder);
		}
	}
}
