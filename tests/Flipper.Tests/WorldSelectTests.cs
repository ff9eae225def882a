/*
 * Drives the world select menu through GameScene and Player, then checks the text that Screen
 * returns. Each test starts a fresh scene, acts through clicks, keys, drags and timed waits, and
 * reads Screen again, because the property rebuilds the text on every access. The tests cover
 * browsing worlds, keeping the chosen world, input while the screen slides in, and quit
 * confirmation, where Time.frameCount shows whether the game still runs.
 */
using Briteto;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>World select, the game's main menu (job 2).</summary>
	public class WorldSelectTests
	{
		private static string Screen => Player.Describe();

		private static string Title(FlipperLevelManager.LevelTheme world) => "worldText: \"" + HelperFunctions.Localise(world.ToString(), "world_select_") + "\"";

		[Fact]
		public void BrowsingShowsEachWorldsTitleCharacterBadgesAndLock()
		{
			GameScene.Start();
			// Seeds one level save for World_00, which the later 3/30 badge count on that world
			// reflects.
			SaveGameManager.Active.SaveLevelData(FlipperLevelManager.LevelTheme.World_00, 1, new LevelSaveData(1, true, true, true, 1, 1, 0));
			Assert.Contains("prevWorldArrow (not pressable)", Screen);

			GameScene.Click("nextWorldArrow");
			Player.Wait(1f);
			string meadow = Screen;
			Assert.Contains(Title(FlipperLevelManager.LevelTheme.World_01), meadow);
			Assert.Contains("numBadges: \"0/180\"", meadow);
			Assert.Contains("buttonPurchaseWorld (pressable)", meadow);
			Assert.Contains("worldPriceText: \"$1.99\"", meadow);
			Assert.Contains("adsStatusText: \"" + HelperFunctions.Localise("hud_ads_enabled") + "\"", meadow);

			GameScene.Click("prevWorldArrow");
			Player.Wait(1f);
			string academy = Screen;
			Assert.Contains(Title(FlipperLevelManager.LevelTheme.World_00), academy);
			Assert.Contains("characterName: \"" + HelperFunctions.Localise("world_select_character_World_00") + "\"", academy);
			Assert.Contains("numBadges: \"3/30\"", academy);
			Assert.DoesNotContain("buttonPurchaseWorld", academy);

			// Three steps from World_00 reach World_03, the last world, so the next arrow turns
			// unpressable.
			for (int i = 0; i < 3; i++)
			{
				GameScene.Click("nextWorldArrow");
				Player.Wait(1f);
			}
			Assert.Contains(Title(FlipperLevelManager.LevelTheme.World_03), Screen);
			Assert.Contains("nextWorldArrow (not pressable)", Screen);

			// Restarting with keepSave checks that the last world shown is stored and reopened.
			GameScene.Start(keepSave: true);
			Assert.Equal(FlipperLevelManager.LevelTheme.World_03, FlipperManager.Instance.CurrentLevelTheme);
			Assert.Contains(Title(FlipperLevelManager.LevelTheme.World_03), Screen);
		}

		[Fact]
		public void AStickPushWhileTheScreenSlidesInWaitsForItAndSwipesStillChangeTheWorld()
		{
			GameScene.Start();
			GameScene.EnterWorld();
			GameScene.Click("ButtonReturnToWorldSelect");
			Player.Frame();
			// The key arrives one frame after the return click, while the screen is still sliding
			// in; two seconds later World_00 is still shown.
			Player.Key("RightArrow");
			Player.Wait(2f);
			Assert.Contains(Title(FlipperLevelManager.LevelTheme.World_00), Screen);

			// A 900-pixel leftward drag advances one world.
			Player.Drag(1400f, 540f, 500f, 540f);
			Player.Wait(1f);
			Assert.Contains(Title(FlipperLevelManager.LevelTheme.World_01), Screen);
		}

		[Fact]
		public void QuittingAsksFirstAndOnlyYesQuits()
		{
			GameScene.Start();

			GameScene.Click("buttonQuitGame");
			Player.Wait(0.5f);
			Assert.Contains("ButtonQuitGameConfirm (pressable)", Screen);
			Assert.DoesNotContain("ButtonMenu", Screen);

			GameScene.Click("buttonCancelQuitGameConfirm");
			Player.Wait(0.5f);
			Assert.DoesNotContain("ButtonQuitGameConfirm", Screen);
			Assert.Contains("ButtonMenu (pressable)", Screen);
			int frame = Time.frameCount;
			Player.Wait(0.5f);
			// The frame count still rises after cancelling, so the game kept running.
			Assert.True(Time.frameCount > frame);

			GameScene.Click("buttonQuitGame");
			Player.Wait(0.5f);
			GameScene.Click("ButtonQuitGameConfirm");
			frame = Time.frameCount;
			Player.Wait(0.5f);
			// After confirming, no frame passes during the wait.
			Assert.Equal(frame, Time.frameCount);
		}
	}
}
