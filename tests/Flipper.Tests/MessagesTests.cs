/*
 * Runs MessageServer.dll as a child dotnet process on a free loopback port and maps the game's web
 * host to it through UNITY_WEB_HOSTS. The game is then started twice, because the first start
 * shows no message. Messages show one at a time, each ButtonOK moving on to the next, and the
 * highest ID seen is kept in PlayerPrefs as lastMsgID. With no server listening, the query fails,
 * the log says so, and nothing is shown or stored.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Briteto;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>The server's messages, fetched from the second start on through the real message server stand-in
	/// (stubs/MessageServer, run as a child process) that the game reaches through UNITY_WEB_HOSTS.</summary>
	public class MessagesTests
	{
		private const string HOSTS = "UNITY_WEB_HOSTS";

		/// <summary>
		/// Binding to port 0 lets the system pick a free port. The port is read back and the
		/// listener released so the server can take it.
		/// </summary>
		private static int FreeLoopbackPort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>Runs the game's starts with its web host mapped to a local port, a fresh save first.</summary>
		private static void StartTwice(int port)
		{
			Environment.SetEnvironmentVariable(HOSTS, "messages.example=127.0.0.1:" + port);
			GameScene.Start();
			Assert.DoesNotContain("Heading:", Player.Describe());
			GameScene.Start(keepSave: true);
		}

		[Fact]
		public void TheServersMessagesShowOneAfterAnotherAndTheNextStartShowsNone()
		{
			string file = Path.GetTempFileName();
			// Each line is ID|heading|body. IDs 4 and 9 let the test check that lastMsgID ends at
			// the higher one.
			File.WriteAllLines(file, new[] { "4|Hello|First message", "9|Again|Second message" });
			int port = FreeLoopbackPort();
			List<string> served = new List<string>();
			ProcessStartInfo info = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
			{
				RedirectStandardOutput = true,
				UseShellExecute = false,
			};
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "MessageServer.dll"));
			info.ArgumentList.Add(port.ToString());
			info.ArgumentList.Add(file);
			using (Process server = Process.Start(info))
			{
				try
				{
					server.OutputDataReceived += (sender, e) => { lock (served) { served.Add(e.Data); } };
					server.BeginOutputReadLine();
					Stopwatch waited = Stopwatch.StartNew();
					// Waits up to 10 s for the server's first output line, taken as the sign that
					// it is listening, or for the server to exit early.
					while (served.Count == 0 && !server.HasExited && waited.Elapsed.TotalSeconds < 10)
					{
						System.Threading.Thread.Sleep(50);
					}
					Assert.False(server.HasExited, "the message server did not start");

					StartTwice(port);
					Assert.Contains("Heading: \"Hello\"", Player.Describe());
					Assert.DoesNotContain("Again", Player.Describe());
					GameScene.Click("ButtonOK");
					Player.Wait(1f);
					Assert.Contains("Heading: \"Again\"", Player.Describe());
					// lastMsgID already holds 9 while the second message is showing.
					Assert.Equal(9, PlayerPrefs.GetInt("lastMsgID", -1));
					GameScene.Click("ButtonOK");
					Player.Wait(1f);
					Assert.DoesNotContain("Heading:", Player.Describe());

					// Nothing new: nothing shows, and the screens still take input.
					GameScene.Start(keepSave: true);
					Assert.DoesNotContain("Heading:", Player.Describe());
					Assert.DoesNotContain(Player.Log, line => line.StartsWith("Exception"));
					Player.Drag(1400f, 540f, 400f, 540f);
					Player.Wait(1f);
					Assert.Equal(FlipperLevelManager.LevelTheme.World_01, FlipperManager.Instance.CurrentLevelTheme);
					lock (served)
					{
						// The server's own output confirms that the third start asked with
						// lastMsgID=9 and got nothing back.
						Assert.Contains(served, line => line != null && line.EndsWith("lastMsgID=9 -> 0 message(s)"));
					}
				}
				finally
				{
					// Clearing the variable and killing the whole process tree keep later tests
					// from reaching this server.
					Environment.SetEnvironmentVariable(HOSTS, null);
					server.Kill(true);
					server.WaitForExit(5000);
					File.Delete(file);
				}
			}
		}

		[Fact]
		public void WithTheServerDownNothingIsShown()
		{
			try
			{
				StartTwice(FreeLoopbackPort());
			}
			finally
			{
				Environment.SetEnvironmentVariable(HOSTS, null);
			}
			Assert.Contains(Player.Log, line => line.Contains("Query failed"));
			Assert.DoesNotContain("Heading:", Player.Describe());
			Assert.False(UI.Instance.ScreenMessages.Background.activeSelf);
			Assert.False(PlayerPrefs.HasKey("lastMsgID"));
		}
	}
}
