/*
 * Plays World_01 levels through simulated taps, drags, touches and the scroll wheel. It checks the
 * results on FlipperManager's current level: the fox's cell, the flip count, collected coins and
 * the flips-until-par text. FoxCell converts the fox's world centre into a level cell, one row
 * above the floor row passed to TapCell and DragCell.
 */
using Briteto;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>Playing a level through the device (job 4; reaching the exit is PostGameTests' path). World_01 Level_03 is `.ScH.c.E` over `####.###`,
	/// Level_04 `.ScR.c..E` over `####.####` (a right-only tile R at (3,1) before the pit), par 1 each.</summary>
	public class PlayLevelTests
	{
		private static FlipperLevelManager Level => FlipperManager.Instance.CurrentLevel;

		private static Vector2 FoxCell => Level.WorldPosToLevelArrayPos(FlipperManager.Instance.PlayerCharacter.CenterPosition);

		private static string Screen => Player.Describe();

		[Fact]
		public void ATapWalksTheFoxToTheTappedCellPickingUpTheCoinOnTheWay()
		{
			GameScene.PlayLevel(1, 4);

			GameScene.TapCell(3, 1);
			Player.Wait(0.2f);
			Assert.True(FlipperManager.Instance.MoveMarker.activeSelf);
			// The marker for tapped cell (3, 1) is expected at world x 6, twice the cell's x. This
			// matches the moved tile at cell 4 sitting at x 8 below.
			Assert.Equal(new Vector3(6f, 3f, -5f), FlipperManager.Instance.MoveMarker.transform.position);
			Player.Wait(2f);

			Assert.Equal(new Vector2(3, 2), FoxCell);
			Assert.Equal(1, Level.CollectedCoins);
			// The coin at cell (2, 1) lies on the fox's path, so no coin clone may still be listed
			// at that cell's screen x.
			Assert.DoesNotContain("Coin(Clone) at (" + Mathf.RoundToInt(GameScene.CellOnScreen(2, 1).x), Screen);
			Assert.Equal(Character.CharacterState.IDLE, FlipperManager.Instance.PlayerCharacter.State);
		}

		[Fact]
		public void ARefusedMoveCountsNothingAndASwipeFlipsLikeADrag()
		{
			GameScene.PlayLevel(1, 4);
			MovementTile tile = (MovementTile)Level.GetTile(new Vector2(3, 1));

			// Tile R moves only right, so a drag to the left is refused: no flip is counted, the
			// tile stays, and the par text still reads 1.
			GameScene.DragCell(3, 1, -1, 0);
			Player.Wait(0.5f);
			Assert.Equal(0, Level.CurrentFlips);
			Assert.Equal(new Vector2(3, 1), tile.TilePosition);
			Assert.Contains("FlipsUntilParText: \"1\"", Screen);
			Assert.Equal(new Vector2(1, 1), FoxCell);
			float x = FlipperManager.Instance.smoothCamera.targetOffset.x;
			// This drag is expected to pan the camera's target offset rather than flip anything.
			Player.Drag(960f, 700f, 600f, 700f, 2);
			Assert.NotEqual(x, FlipperManager.Instance.smoothCamera.targetOffset.x);

			// Released half a cell over: too short to flip while dragging, long enough for a swipe.
			Vector3 from = GameScene.CellOnScreen(3, 1);
			Player.Drag(from.x, from.y, from.x + 80f, from.y);
			Player.Wait(0.5f);
			Assert.Equal(1, Level.CurrentFlips);
			Assert.Contains("FlipsUntilParText: \"0\"", Screen);
			Assert.Equal(new Vector2(4, 1), tile.TilePosition);
			Assert.Equal(new Vector3(8f, 2f, 0f), tile.transform.position);
		}

		[Fact]
		public void FallingOffTheBoardRestartsTheLevel()
		{
			GameScene.PlayLevel(1, 3);
			GameScene.DragCell(3, 1, 1, 0);
			Player.Wait(0.5f);
			GameScene.TapCell(4, 1);
			Player.Wait(2f);
			Assert.Equal(new Vector2(4, 2), FoxCell);

			GameScene.DragCell(4, 1, 1, 0);
			// Moving the fox's tile sends it into the pit. The 7.5 s cover the fall and the
			// restart, after which flips, coins, the fox's cell and the tile are back at the
			// level's start.
			Player.Wait(7.5f);

			Assert.Equal(FlipperManager.GameState.GAME, FlipperManager.Instance.State);
			Assert.Equal(3, FlipperManager.Instance.LevelNumber);
			Assert.Equal(0, Level.CurrentFlips);
			Assert.Equal(0, Level.CollectedCoins);
			Assert.Equal(new Vector2(1, 1), FoxCell);
			Assert.IsType<MovementTile>(Level.GetTile(new Vector2(3, 1)));
			Assert.Contains("FlipsUntilParText: \"1\"", Screen);
		}

		[Fact]
		public void TheWheelZoomsATouchPansAndTheZoomButtonResetsTheView()
		{
			GameScene.PlayLevel(1, 4);
			SmoothCameraFollow camera = FlipperManager.Instance.smoothCamera;
			Assert.Contains("BtnZoom (not pressable)", Screen);

			Player.Scroll(1f);
			// One scroll step sets the zoom offset z to 120 and makes BtnZoom pressable. The
			// button is not pressable while the view is at its default.
			Assert.Equal(120f, camera.targetOffset.z, 0.01f);
			Assert.Contains("BtnZoom (pressable)", Screen);

			float x = camera.targetOffset.x;
			Player.SetTouches(new Touch { position = new Vector2(900f, 500f), phase = TouchPhase.Began });
			Player.Frame();
			// Phase 1 is a moved finger. Dragging left by 200 px raises the camera's target x.
			Player.SetTouches(new Touch { position = new Vector2(700f, 500f), phase = (TouchPhase)1 });
			Player.Frame();
			Player.SetTouches();
			Assert.True(camera.targetOffset.x > x);

			GameScene.Click("BtnZoom");
			Assert.Equal(Vector3.zero, camera.targetOffset);
			Assert.Contains("BtnZoom (not pressable)", Screen);
		}
	}
}
