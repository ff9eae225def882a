using Briteto;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>The results after a finished level and where they lead (job 5). World_01 Level_03 is `.ScH.c.E`
	/// over `####.###` (par 1, two coins): the horizontal tile H bridges the pit; Level_05 `.ScF.c..pE` over
	/// `####.#####` holds a party item box p.</summary>
	public class PostGameTests
	{
		private const FlipperLevelManager.LevelTheme World = FlipperLevelManager.LevelTheme.World_01;

		private static string Screen => Player.Describe();

		/// <summary>Bridges the pit with the tile at (3,1), flipping it to and fro for extra flips, and walks to
		/// the exit; waits for the results.</summary>
		private static void Finish(int exitX, int extraFlipPairs = 0)
		{
			GameScene.DragCell(3, 1, 1, 0);
			Player.Wait(0.5f);
			for (int i = 0; i < extraFlipPairs; i++)
			{
				GameScene.DragCell(4, 1, 1, 0);
				Player.Wait(0.5f);
				GameScene.DragCell(5, 1, -1, 0);
				Player.Wait(0.5f);
			}
			GameScene.TapCell(exitX, 1);
			Player.Wait(10f);
		}

		[Fact]
		public void TheCoinsAreCreditedOnceAndSavedAndARetryIsMeasuredAgainstTheBest()
		{
			GameScene.PlayLevel(1, 3);
			Finish(7);
			// Two coins and the bonus of three new badges.
			int credited = 2 + 3 * FlipperManager.BADGE_COMPLETION_COIN_BONUS;
			string first = Screen;
			Assert.Contains("FlipsText: \"1\"", first);
			Assert.Contains("BestFlipsText: \"-\"", first);
			Assert.Contains("CoinsText: \"2/2\"", first);
			Assert.Contains("CoinText: \"" + credited + "\"", first);
			Assert.Equal(credited, SaveGameManager.Active.CurrentCoinAmount);

			GameScene.Click("ButtonRetry");
			Player.Wait(6f);
			Assert.Equal(FlipperManager.GameState.GAME, FlipperManager.Instance.State);
			Finish(7, 1);
			string second = Screen;
			Assert.Contains("FlipsText: \"3\"", second);
			Assert.Contains("BestFlipsText: \"1\"", second);
			Assert.Contains("BestCoinsText: \"2\"", second);
			Assert.Contains("CoinText: \"" + credited + "\"", second);
			Assert.Equal(credited, SaveGameManager.Active.CurrentCoinAmount);

			GameScene.Start(keepSave: true);
			Assert.Equal(credited, SaveGameManager.Active.CurrentCoinAmount);
			LevelSaveData saved = SaveGameManager.Active.GetLevelData(World, 3);
			Assert.True(saved.LevelFinished && saved.FlipParBeaten && saved.AllCoinsCollected);
			Assert.Equal(1, saved.Flips);
		}

		[Fact]
		public void NextLevelLoadsTheFollowingLevelAndQuitReturnsToLevelSelect()
		{
			GameScene.PlayLevel(1, 3);
			Finish(7);

			GameScene.Click("ButtonNextLevel");
			Player.Wait(6f);
			Assert.Equal(FlipperManager.GameState.GAME, FlipperManager.Instance.State);
			Assert.Equal(4, FlipperManager.Instance.LevelNumber);
			Assert.Contains("FlipsUntilParText: \"1\"", Screen);

			Finish(8);
			GameScene.Click("ButtonLevelSelect");
			Player.Wait(6f);
			Assert.Equal(FlipperManager.GameState.LEVELSELECT, FlipperManager.Instance.State);
			Assert.Contains("levelSelectButton_3 (pressable)", Screen);
			Assert.True(SaveGameManager.Active.GetLevelData(World, 4).LevelFinished);
		}

		[Fact]
		public void TheFifthLevelsPartyItemBoxLeadsToThePartyRoomWhoseNextButtonLoadsTheNextLevel()
		{
			GameScene.PlayLevel(1, 5);
			Finish(9);
			string results = Screen;
			Assert.Contains("ButtonPartyRoom (pressable)", results);
			Assert.DoesNotContain("ButtonNextLevel", results);
			Assert.True(SaveGameManager.Active.GetLevelData(World, 5).ItemUnlocked);

			GameScene.Click("ButtonPartyRoom");
			Player.Wait(8f);
			Assert.Equal(FlipperManager.GameState.PARTYROOM, FlipperManager.Instance.State);

			GameScene.Click("ButtonNext");
			Player.Wait(6f);
			Assert.Equal(FlipperManager.GameState.GAME, FlipperManager.Instance.State);
			Assert.Equal(6, FlipperManager.Instance.LevelNumber);

			// A replay once the item is won holds no box: the ordinary results.
			FlipperManager.Instance.LoadPlatformerLevel(5, true);
			Player.Wait(6f);
			Finish(9);
			Assert.Contains("ButtonNextLevel (pressable)", Screen);
			Assert.DoesNotContain("ButtonPartyRoom", Screen);
		}
	}
}
