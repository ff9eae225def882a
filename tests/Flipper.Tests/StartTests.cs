/*
 * Starts the game on a fresh save and checks that it reaches world select with its main buttons
 * pressable and one menu character per world theme. No log line may start with Exception or Error.
 */
using Briteto;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartReachesWorldSelectWithItsButtonsAndCharacters()
		{
			GameScene.Start();

			Assert.Equal(FlipperManager.GameState.WORLDSELECT, FlipperManager.Instance.State);
			string screen = Player.Describe();
			Assert.Contains("buttonContinueWithTrailers (pressable)", screen);
			Assert.Contains("ButtonMenu (pressable)", screen);
			Assert.Equal((int)FlipperLevelManager.LevelTheme.WorldCount, FlipperManager.Instance.worldMenuCharacters.Length);
			Assert.DoesNotContain(Player.Log, line => line.StartsWith("Exception") || line.StartsWith("Error"));
		}
	}
}
