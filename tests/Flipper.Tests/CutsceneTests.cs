/*
 * Checks the game intro and the world intros. While a cutscene runs, the fox's state is INVALID. A
 * press held for about one second skips the cutscene, after which the fox is IDLE and the save
 * records that the cutscene played. Count returns how many live objects of a type
 * FindObjectsOfType finds.
 */
using Briteto;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>The game intro and the world intros (job 20).</summary>
	public class CutsceneTests
	{
		private static int Count<T>() where T : Object => Object.FindObjectsOfType<T>().Length;

		[Fact]
		public void TheGameIntroPlaysFromWorldSelectUntilAHoldSkipsIt()
		{
			GameScene.Start();
			Character fox = FlipperManager.Instance.PlayerCharacter;
			GameScene.Click("ButtonPlayGameIntro");
			Player.Wait(3f);
			Assert.Equal(1, Count<FlipperCutscene>());
			Assert.Equal(Character.CharacterState.INVALID, fox.State);

			// Letting go before the skip time restarts the hold.
			Player.Down(900f, 500f);
			Player.Wait(0.5f);
			Player.Up();
			Player.Down(900f, 500f);
			Player.Wait(0.5f);
			Assert.Equal(1, Count<FlipperCutscene>());

			// The second hold reaches one second here. Releasing removes both the cutscene and the
			// skip finger at once.
			Player.Wait(0.5f);
			Player.Up();
			Assert.Equal(0, Count<FlipperCutscene>() + Count<SkipFingerDisplay>());
			Player.Wait(2f);
			Assert.Equal(Character.CharacterState.IDLE, fox.State);
			Assert.True(SaveGameManager.Active.GameIntroCutscenePlayed);
			Assert.Equal(FlipperManager.GameState.WORLDSELECT, FlipperManager.Instance.State);
			GameScene.EnterWorld();
			// Entering the world after the skip goes straight to level select.
			Assert.Equal(FlipperManager.GameState.LEVELSELECT, FlipperManager.Instance.State);
		}

		[Fact]
		public void AWorldIntroPlaysOnTheFirstVisitOnlyUntilAHoldSkipsIt()
		{
			GameScene.Start();
			// The first entry into World_00 plays its intro, which is counted here by its skip
			// finger. The world title is hidden until the intro ends.
			GameScene.Click("buttonContinueWithTrailers");
			Player.Wait(3f);
			Assert.Equal(1, Count<SkipFingerDisplay>());
			Assert.DoesNotContain("WorldTitle", Player.Describe());
			Assert.Equal(Character.CharacterState.INVALID, FlipperManager.Instance.PlayerCharacter.State);

			Player.Down(960f, 540f);
			Player.Wait(1f);
			Player.Up();
			Player.Wait(2f);
			Assert.Equal(0, Count<SkipFingerDisplay>());
			Assert.True(SaveGameManager.Active.GetWorldIntroPlayed(FlipperLevelManager.LevelTheme.World_00));
			Assert.Contains("WorldTitle", Player.Describe());
			Assert.Equal(Character.CharacterState.IDLE, FlipperManager.Instance.PlayerCharacter.State);

			// On a second visit the save already marks the intro as played, so no skip finger
			// appears.
			GameScene.Click("ButtonReturnToWorldSelect");
			Player.Wait(3f);
			GameScene.Click("buttonContinueWithTrailers");
			Player.Wait(0.8f);
			Assert.Equal(0, Count<SkipFingerDisplay>());
		}
	}
}
