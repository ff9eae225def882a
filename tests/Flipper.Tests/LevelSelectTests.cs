/*
 * Checks a world's level-select screen: the button states and badges that come from saved level
 * data, paging fifteen levels at a time, and resetting the profile. Screen is the text that
 * Player.Describe returns. Button finds the one button on screen with the given LevelIndex; Single
 * throws when there are none or several. Enter starts a fresh game, marks the world's intro as
 * played so no cutscene interrupts, and clicks the next-world arrow once for each step of the
 * world's index.
 */
using System.Linq;
using Briteto;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>A world's level select (job 3).</summary>
	public class LevelSelectTests
	{
		private static string Screen => Player.Describe();

		private static UILevelSelectButton Button(int index) =>
			Object.FindObjectsOfType<UILevelSelectButton>().Single(button => button.LevelIndex == index);

		/// <summary>A fresh game with the world's intro seen, entered from world select.</summary>
		private static void Enter(FlipperLevelManager.LevelTheme world)
		{
			GameScene.Start();
			SaveGameManager.Active.SetWorldIntroPlayed(world, true);
			for (int i = 0; i < (int)world; i++)
			{
				GameScene.Click("nextWorldArrow");
				Player.Wait(0.5f);
			}
		}

		[Fact]
		public void EachLevelShowsItsStateAndBadgesAndThreeUnfinishedLevelsAreOpen()
		{
			const FlipperLevelManager.LevelTheme world = FlipperLevelManager.LevelTheme.World_01;
			Enter(world);
			// Saved level numbers start at 1 while button indexes start at 0, so level 1 is
			// Button(0). Level 1 sets all three flags, level 2 only the first, and level 3 none.
			SaveGameManager.Active.SaveLevelData(world, 1, new LevelSaveData(1, true, true, true, 1, 1, 0));
			SaveGameManager.Active.SaveLevelData(world, 2, new LevelSaveData(2, true, false, false, 5, 0, 0));
			SaveGameManager.Active.SaveLevelData(world, 3, new LevelSaveData(3, false, false, false, 999, 0, 0));
			GameScene.EnterWorld();

			// Level 1 is Perfect and shows the coins and par badges. Level 2 is only Unlocked,
			// with just the completion badge.
			Assert.Equal(UILevelSelectButton.AvailableState.Perfect, Button(0).State);
			Assert.True(Button(0).CoinsCollectedBadge.Icon.enabled && Button(0).ParBeatenBadge.Icon.enabled);
			Assert.Equal(UILevelSelectButton.AvailableState.Unlocked, Button(1).State);
			Assert.True(Button(1).LevelCompleteBadge.Icon.enabled);
			Assert.False(Button(1).CoinsCollectedBadge.Icon.enabled || Button(1).ParBeatenBadge.Icon.enabled);
			// Two completed levels plus three open unfinished ones leave buttons 0 to 4 pressable
			// and button 5 locked. The last open button shows the present image.
			Assert.Contains("levelSelectButton_4 (pressable)", Screen);
			Assert.Contains("levelSelectButton_5 (not pressable)", Screen);
			Assert.True(Button(5).LockedImage.enabled);
			Assert.True(Button(4).PresentAvailableImage.enabled);
		}

		[Fact]
		public void PagesHoldFifteenLevelsAndWrapAroundButASmallWorldHasNoPages()
		{
			Enter(FlipperLevelManager.LevelTheme.World_01);
			GameScene.EnterWorld();
			Assert.Contains("WorldTitle: \"" + HelperFunctions.Localise("World_01", "world_select_") + "\"", Screen);
			// The trailing space makes a name match only as a whole, not as the start of a longer
			// name.
			Assert.Contains("levelSelectButton_14 ", Screen);
			Assert.DoesNotContain("levelSelectButton_15 ", Screen);

			GameScene.Click("ButtonLevelSelectNext");
			Player.Wait(1f);
			Assert.Contains("levelSelectButton_15 ", Screen);
			Assert.Contains("levelSelectButton_29 ", Screen);
			Assert.DoesNotContain("levelSelectButton_14 ", Screen);

			// From the second page, two clicks back go to the first page and then wrap to the last
			// one, levels 45 to 59.
			GameScene.Click("ButtonLevelSelectPrev");
			Player.Wait(1f);
			GameScene.Click("ButtonLevelSelectPrev");
			Player.Wait(1f);
			Assert.Contains("levelSelectButton_45 ", Screen);
			Assert.Contains("levelSelectButton_59 ", Screen);

			// World_00 fits its ten levels on one page, so it has no paging or party-room button.
			Enter(FlipperLevelManager.LevelTheme.World_00);
			GameScene.EnterWorld();
			Assert.Contains("levelSelectButton_9 ", Screen);
			Assert.DoesNotContain("levelSelectButton_10 ", Screen);
			Assert.DoesNotContain("ButtonLevelSelectNext", Screen);
			Assert.DoesNotContain("ButtonPartyRoom", Screen);
			// PageDown with no pages leaves the page as it was.
			Player.Key("PageDown");
			Player.Wait(1f);
			Assert.Contains("levelSelectButton_0 (pressable)", Screen);
		}

		[Fact]
		public void ResetProfileWipesTheProgressAndTheWorldsButtonShowsItInWorldSelect()
		{
			const FlipperLevelManager.LevelTheme world = FlipperLevelManager.LevelTheme.World_00;
			Enter(world);
			for (int n = 1; n <= 5; n++)
			{
				// Levels 1 to 5 complete leaves buttons 0 to 7 open: five completed levels plus
				// three more.
				SaveGameManager.Active.SaveLevelData(world, n, new LevelSaveData(n, true, true, true, 1, 1, 0));
			}
			GameScene.EnterWorld();
			Assert.Contains("levelSelectButton_7 (pressable)", Screen);

			// The reset clears the saved levels and the coins, so only the first three buttons
			// stay open, and button 3 is locked again.
			GameScene.Click("ResetProfileButton");
			Assert.Contains("levelSelectButton_3 (not pressable)", Screen);
			Assert.Equal(UILevelSelectButton.AvailableState.Unlocked, Button(0).State);
			Assert.Equal(0, SaveGameManager.Active.CurrentCoinAmount);
			Assert.Null(SaveGameManager.Active.GetLevelData(world, 1));

			GameScene.Click("ButtonReturnToWorldSelect");
			Player.Wait(3f);
			Assert.Equal(FlipperManager.GameState.WORLDSELECT, FlipperManager.Instance.State);
			// Back in world select, the world's badge counter reads zero.
			Assert.Contains("numBadges: \"0/30\"", Screen);
		}
	}
}
