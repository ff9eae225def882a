using System;
using System.IO;
using Briteto;
using UnityEngine;

namespace Flipper.Tests
{
	/// <summary>
	/// The game as the start program builds it: the main scene of example/, driven through the
	/// stand-in's device.
	/// </summary>
	internal static class GameScene
	{
		/// <summary>Starts the game and runs it to world select; a fresh save unless keepSave (a restart).</summary>
		public static void Start(bool keepSave = false)
		{
			if (!keepSave)
			{
				foreach (string file in Directory.GetFiles(Environment.GetEnvironmentVariable("FLIPPER_DATA")))
				{
					File.Delete(file);
				}
			}
			Program.BuildScene();
			Player.Wait(4f);
		}

		/// <summary>From world select into the current world's level select, holding to skip the world's intro on a
		/// first visit.</summary>
		public static void EnterWorld()
		{
			Click("buttonContinueWithTrailers");
			Player.Wait(2f);
			if (UnityEngine.Object.FindObjectsOfType<SkipFingerDisplay>().Length > 0)
			{
				Player.Down(960f, 540f);
				Player.Wait(1f);
				Player.Up();
			}
			Player.Wait(3f);
		}

		/// <summary>Clicks a UI object by name and fails the test when there is none.</summary>
		public static void Click(string name)
		{
			if (!Player.Click(name))
			{
				throw new InvalidOperationException("nothing to click named " + name + "\n" + Player.Describe());
			}
		}

		/// <summary>A fresh game in world's level select (its intro seen), then level n started as its level
		/// select button starts it, run until the player has control.</summary>
		public static void PlayLevel(int world, int level)
		{
			Start();
			SaveGameManager.Active.SetWorldIntroPlayed((FlipperLevelManager.LevelTheme)world, true);
			for (int i = 0; i < world; i++)
			{
				Click("nextWorldArrow");
				Player.Wait(0.5f);
			}
			EnterWorld();
			FlipperManager.Instance.LoadPlatformerLevel(level, true);
			Player.Wait(6f);
		}

		/// <summary>Where the centre of a board cell is on the screen.</summary>
		public static Vector3 CellOnScreen(int x, int y)
		{
			return Camera.main.WorldToScreenPoint(FlipperManager.Instance.CurrentLevel.LevelArrayToWorldPosition(new Vector2(x, y)));
		}

		/// <summary>A tap on a board cell.</summary>
		public static void TapCell(int x, int y)
		{
			Vector3 point = CellOnScreen(x, y);
			Player.Tap(point.x, point.y);
		}

		/// <summary>A drag from a board cell one cell over in the direction (dx, dy).</summary>
		public static void DragCell(int x, int y, int dx, int dy)
		{
			Vector3 from = CellOnScreen(x, y), to = CellOnScreen(x + dx, y + dy);
			Player.Drag(from.x, from.y, to.x, to.y);
		}
	}
}
