/*
 * Plays World_00 tutorial levels and finds the tutorial hand by searching the scene, so Hand is
 * null once the tutorial has removed it. A tutorial counts as done only when the save marks it
 * complete. The first test restarts over the same save to show that the hand stays gone. The other
 * tests drive a press-and-hold on a bomb, and a pan followed by a pinch, through raw touches.
 */
using System.Linq;
using Briteto;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>Level tutorials on the World_00 levels (job 11).</summary>
	public class TutorialTests
	{
		/// <summary>
		/// SingleOrDefault gives null when no hand exists and throws if there are two.
		/// </summary>
		private static TutorialHand Hand => Object.FindObjectsOfType<TutorialHand>().SingleOrDefault();

		private static bool Complete(Tutorial.eTutorial tutorial) => SaveGameManager.Active.IsTutorialComplete(tutorial);

		/// <summary>
		/// phase is the raw TouchPhase value: 0 begins a finger and 1 moves it.
		/// </summary>
		private static Touch Finger(int id, float x, float y, int phase) =>
			new Touch { fingerId = id, position = new Vector2(x, y), phase = (TouchPhase)phase };

		[Fact]
		public void TheFirstLevelShowsTheTapHandAndTappingThereCompletesItForGood()
		{
			GameScene.PlayLevel(0, 1);
			Assert.True(Hand.HandActive);
			Assert.Equal(new Vector3(8f, 1f, -5f), Hand.transform.position);
			Assert.Contains("HandModel at", Player.Describe());

			GameScene.TapCell(4, 1);
			Player.Wait(3f);
			Assert.Null(Hand);
			Assert.True(Complete(Tutorial.eTutorial.Tutorial01));

			GameScene.Start(keepSave: true);
			Assert.True(Complete(Tutorial.eTutorial.Tutorial01));
			GameScene.EnterWorld();
			GameScene.Click("levelSelectButton_0");
			Player.Wait(6f);
			Assert.Equal(1, FlipperManager.Instance.LevelNumber);
			Assert.Null(Hand);
		}

		[Fact]
		public void AHoldStepFillsTheCircleAndCompletesOnlyWhenTheBombGoesOff()
		{
			GameScene.PlayLevel(0, 4);
			ProgressCircle circle = FlipperManager.Instance.CurrentLevel.BombLoadingIcon;
			BaseTile tile = FlipperManager.Instance.CurrentLevel.GetTile(new Vector2(6, 2));
			Vector3 bomb = GameScene.CellOnScreen(6, 2);

			Player.Down(bomb.x, bomb.y);
			Player.Wait(0.5f);
			// Half a second of holding fills the circle partway. Releasing early drains it back to
			// 0 and leaves the tutorial open.
			Assert.InRange(circle.Progress, 0.2f, 0.5f);
			Player.Up();
			Player.Wait(1f);
			Assert.Equal(0f, circle.Progress);
			Assert.True(Hand.HandActive);
			Assert.False(Complete(Tutorial.eTutorial.Tutorial04));

			bomb = GameScene.CellOnScreen(6, 2);
			Player.Down(bomb.x, bomb.y);
			Player.Wait(2f);
			Player.Up();
			Player.Wait(1f);
			// Unity's overloaded == reports a destroyed tile as null, which a plain reference
			// check would not.
			Assert.True(tile == null);
			Assert.Null(Hand);
			Assert.True(Complete(Tutorial.eTutorial.Tutorial04));
		}

		[Fact]
		public void APanStepAdvancesToTheZoomStepWhichEndsTheTutorial()
		{
			GameScene.PlayLevel(0, 3);
			Player.SetTouches(Finger(0, 1200f, 800f, 0));
			for (int i = 1; i <= 10; i++)
			{
				Player.Frame();
				Player.SetTouches(Finger(0, 1200f - 40f * i, 800f, 1));
			}
			Player.Frame();
			Player.SetTouches();
			Player.Wait(1f);
			Assert.False(Complete(Tutorial.eTutorial.Tutorial03));
			Assert.True(Hand.HandActive);

			Player.Wait(1f);
			// Two fingers move toward each other, 10 px a frame each, making the pinch for the
			// zoom step.
			Player.SetTouches(Finger(0, 800f, 500f, 0), Finger(1, 1100f, 500f, 0));
			for (int i = 1; i <= 10; i++)
			{
				Player.Frame();
				Player.SetTouches(Finger(0, 800f + 10f * i, 500f, 1), Finger(1, 1100f - 10f * i, 500f, 1));
			}
			Player.Frame();
			Player.SetTouches();
			Player.Wait(1f);
			Assert.Null(Hand);
			Assert.True(Complete(Tutorial.eTutorial.Tutorial03));
		}
	}
}
