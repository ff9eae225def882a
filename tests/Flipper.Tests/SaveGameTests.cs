using Briteto;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>The save profile's rules (issue [D]), saved as FlipperManager.FinishLevel saves a result.</summary>
	public class SaveGameTests
	{
		private const FlipperLevelManager.LevelTheme World = FlipperLevelManager.LevelTheme.World_01;

		/// <summary>Saves a finished result as FinishLevel does.</summary>
		private static void Finish(int level, bool underPar, bool allCoins, int flips, int coins)
		{
			SaveGameManager.Active.SaveLevelData(World, level, new LevelSaveData(level, true, underPar, allCoins, flips, coins), false);
		}

		[Fact]
		public void AResultSurvivesARestartAndAWorseReplayKeepsTheBest()
		{
			GameScene.Start();
			Assert.Null(SaveGameManager.Active.GetLevelData(World, 2));
			Finish(2, true, true, 3, 4);
			Player.Frame();

			GameScene.Start(keepSave: true);
			LevelSaveData best = SaveGameManager.Active.GetLevelData(World, 2);
			Assert.True(best.LevelFinished && best.FlipParBeaten && best.AllCoinsCollected);
			Assert.Equal(3, best.Flips);
			Assert.Equal(4, best.Coins);
			Assert.Equal(4 + 3 * FlipperManager.BADGE_COMPLETION_COIN_BONUS, SaveGameManager.Active.CurrentCoinAmount);

			Finish(2, false, false, 9, 1);
			Player.Frame();
			GameScene.Start(keepSave: true);

			LevelSaveData kept = SaveGameManager.Active.GetLevelData(World, 2);
			Assert.True(kept.FlipParBeaten && kept.AllCoinsCollected);
			Assert.Equal(3, kept.Flips);
			Assert.Equal(4, kept.Coins);
			// No coin or badge bonus is credited twice.
			Assert.Equal(4 + 3 * FlipperManager.BADGE_COMPLETION_COIN_BONUS, SaveGameManager.Active.CurrentCoinAmount);
		}
	}
}
