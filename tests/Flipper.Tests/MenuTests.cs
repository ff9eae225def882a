/*
 * Drives the slide-in menu with clicks and simulated time, and reads the screen as text from
 * Player.Describe, where a button appears as its name followed by (pressable). Which buttons
 * appear depends on the game state: world select offers restore, credits and music, and a level
 * offers restart and quit. Audio toggles are checked on FlipperAudioManager and in the save, then
 * again after a restart that keeps the save.
 */
using Briteto;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>The slide-in menu (job 8): its buttons on each screen, the music and sound toggles kept in the
	/// save, restart, quit, credits and the world's cutscene (restore purchases: PurchasesTests).</summary>
	public class MenuTests
	{
		/// <summary>
		/// Each click of ButtonMenu toggles the menu. The half second lets the slide finish before
		/// the screen is read.
		/// </summary>
		private static void ToggleMenu()
		{
			GameScene.Click("ButtonMenu");
			Player.Wait(0.5f);
		}

		[Fact]
		public void TheMenuOpensWithTheButtonsOfWorldSelectAndCloses()
		{
			GameScene.Start();

			ToggleMenu();
			Assert.True(UI.Instance.ScreenMenu.IsMenuVisible);
			string screen = Player.Describe();
			Assert.Contains("ButtonRestoreTransactions (pressable)", screen);
			Assert.Contains("ButtonCredits (pressable)", screen);
			Assert.Contains("ButtonMusic (pressable)", screen);
			Assert.DoesNotContain("ButtonRestart", screen);
			Assert.DoesNotContain("ButtonQuit", screen);
			Assert.DoesNotContain("ButtonCutscene", screen);

			ToggleMenu();
			Assert.False(UI.Instance.ScreenMenu.IsMenuVisible);
			Assert.DoesNotContain("ButtonMusic", Player.Describe());
		}

		[Fact]
		public void MusicAndSoundSwitchedOffStayOffAfterARestart()
		{
			GameScene.Start();
			ToggleMenu();
			GameScene.Click("ButtonMusic");
			GameScene.Click("ButtonSFX");

			Assert.False(SaveGameManager.Active.Music);
			Assert.False(SaveGameManager.Active.SFX);
			Assert.False(FlipperAudioManager.Instance.music.isPlaying);

			// keepSave restarts over the same save, so the switched-off settings must be read back
			// from it: music does not play and a played sound comes back muted.
			GameScene.Start(keepSave: true);

			FlipperAudioManager audio = FlipperAudioManager.Instance;
			Assert.False(SaveGameManager.Active.Music);
			Assert.False(audio.playMusic);
			Assert.False(audio.music.isPlaying);
			Assert.True(audio.PlaySound("UI_click").mute);

			ToggleMenu();
			GameScene.Click("ButtonMusic");
			GameScene.Click("ButtonSFX");
			Assert.True(SaveGameManager.Active.Music && SaveGameManager.Active.SFX);
			Assert.True(audio.music.isPlaying);
			Assert.False(audio.PlaySound("UI_click").mute);
		}

		[Fact]
		public void InALevelRestartStartsItAgainAndQuitReturnsToLevelSelect()
		{
			GameScene.Start();
			GameScene.EnterWorld();
			GameScene.Click("levelSelectButton_0");
			// The wait covers the level's loading before the drag.
			Player.Wait(6f);
			// This drag flips one tile. The restart below must set the flip count back to zero.
			Player.Drag(1585, 618, 1745, 618);
			Assert.Equal(1, FlipperManager.Instance.CurrentLevel.CurrentFlips);

			ToggleMenu();
			string screen = Player.Describe();
			Assert.Contains("ButtonRestart (pressable)", screen);
			Assert.Contains("ButtonQuit (pressable)", screen);
			Assert.DoesNotContain("ButtonCredits", screen);
			GameScene.Click("ButtonRestart");
			Player.Wait(6f);

			Assert.Equal(FlipperManager.GameState.GAME, FlipperManager.Instance.State);
			Assert.Equal(0, FlipperManager.Instance.CurrentLevel.CurrentFlips);
			Assert.False(UI.Instance.ScreenMenu.IsMenuVisible);

			ToggleMenu();
			GameScene.Click("ButtonQuit");
			Player.Wait(4f);

			Assert.Equal(FlipperManager.GameState.LEVELSELECT, FlipperManager.Instance.State);
			Assert.Equal(-1, FlipperManager.Instance.LevelNumber);
		}

		[Fact]
		public void CreditsFromWorldSelectPlayTheCreditsLevelAndReturnToWorldSelect()
		{
			GameScene.Start();
			ToggleMenu();
			GameScene.Click("ButtonCredits");
			Player.Wait(6f);

			Assert.Equal(FlipperManager.GameState.GAME, FlipperManager.Instance.State);
			Assert.Equal(FlipperManager.LEVEL_NAME_CREDITS, FlipperManager.Instance.CurrentLevelName);

			// Walk to the exit (cell 15, 1), the camera following the fox.
			GameScene.TapCell(13, 1);
			Player.Wait(5f);
			GameScene.TapCell(15, 1);
			Player.Wait(10f);

			Assert.Equal(FlipperManager.GameState.WORLDSELECT, FlipperManager.Instance.State);
			// The credits' coins are not saved.
			Assert.Equal(0, SaveGameManager.Active.CurrentCoinAmount);
		}

		[Fact]
		public void TheCutsceneButtonReplaysTheWorldsIntro()
		{
			GameScene.Start();
			GameScene.EnterWorld();
			ToggleMenu();
			GameScene.Click("ButtonCutscene");
			Assert.False(UI.Instance.ScreenMenu.IsMenuVisible);
			// The level select buttons leave the screen while it plays.
			bool buttonsHidden = false;
			// Polls for up to 60 frames and stops as soon as ButtonReturnToWorldSelect is gone, so
			// the test does not depend on the exact frame the buttons leave.
			for (int frame = 0; frame < 60 && !buttonsHidden; frame++)
			{
				Player.Frame();
				buttonsHidden = !Player.Describe().Contains("ButtonReturnToWorldSelect");
			}
			Assert.True(buttonsHidden);

			Player.Wait(2f);
			// A one-second press at the screen centre followed by a release is the input this test
			// uses to end the cutscene.
			Player.Down(960f, 540f);
			Player.Wait(1f);
			Player.Up();
			Player.Wait(2f);
			Assert.Equal(FlipperManager.GameState.LEVELSELECT, FlipperManager.Instance.State);
			string screen = Player.Describe();
			Assert.Contains("ButtonReturnToWorldSelect (pressable)", screen);
			// The buttons come back as World_00 shows them: no party room, no pages.
			Assert.DoesNotContain("ButtonPartyRoom", screen);
			Assert.DoesNotContain("ButtonLevelSelectNext", screen);
		}
	}
}
