using Briteto;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>Past a world's last level (job 7). Level_60 of World_01 and World_03 end with a party item box,
	/// so the way on is the party room's next button.</summary>
	public class WorldCompleteTests
	{
		/// <summary>Finishes the world's last level (its tile at (3,1) or (2,1) bridges the pit) and takes
		/// the party room's next button.</summary>
		private static void FinishTheWorld(int world, int tileX)
		{
			GameScene.PlayLevel(world, 60);
			GameScene.DragCell(tileX, 1, 1, 0);
			Player.Wait(0.5f);
			GameScene.TapCell(7, 1);
			Player.Wait(10f);
			GameScene.Click("ButtonPartyRoom");
			Player.Wait(8f);
			GameScene.Click("ButtonNext");
			Player.Wait(6f);
		}

		[Fact]
		public void FinishingTheLastLevelOfAWorldMovesToTheNextWorld()
		{
			FinishTheWorld(1, 3);

			Assert.Equal(FlipperManager.GameState.WORLDSELECT, FlipperManager.Instance.State);
			Assert.Equal(FlipperLevelManager.LevelTheme.World_02, FlipperManager.Instance.CurrentLevelTheme);
			Assert.Equal(2, PlayerPrefs.GetInt("currentTheme", 0));
			Assert.Contains("worldText: \"" + HelperFunctions.Localise("World_02", "world_select_") + "\"", Player.Describe());
			// The fox stands in the new world's part of the board, in view.
			Assert.Contains("BodyAlpha at", Player.Describe());
		}

		[Fact]
		public void AfterTheLastWorldTheCreditsLevelPlaysWithoutSavingAndReturns()
		{
			FinishTheWorld(3, 2);
			Assert.Equal(FlipperManager.LEVEL_NAME_CREDITS, FlipperManager.Instance.CurrentLevelName);
			Assert.Equal(FlipperManager.GameState.GAME, FlipperManager.Instance.State);
			int coins = SaveGameManager.Active.CurrentCoinAmount;

			for (int x = 5; x <= 15; x += 5)
			{
				GameScene.TapCell(x, 1);
				Player.Wait(2f);
			}
			Assert.True(FlipperManager.Instance.CurrentLevel.IsLevelFinished);
			Player.Wait(10f);

			Assert.Equal(FlipperManager.GameState.LEVELSELECT, FlipperManager.Instance.State);
			Assert.Equal(coins, SaveGameManager.Active.CurrentCoinAmount);
		}
	}
}
