/*
 * Simulates a gamepad by pressing named joystick buttons and setting named axes through Player.
 * Each test checks the controller cursor, the fox and the menu selection. Pressing JoystickButton6
 * switches the game into controller mode and shows the cursor, and a mouse tap switches it back.
 * Cursor reads the controllerInputCursor held by FlipperManager.
 */
using Briteto;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>Controller play: the cursor, the fox and the menu under a gamepad (job 12).</summary>
	public class ControllerTests
	{
		private static ControllerInputCursor Cursor => FlipperManager.Instance.controllerInputCursor;

		[Fact]
		public void AControllerButtonShowsTheCursorWhichMovesGrabsAndFlipsATile()
		{
			GameScene.PlayLevel(0, 1);
			FlipperLevelManager level = FlipperManager.Instance.CurrentLevel;
			// The tile at grid cell (5, 1) sits at world (10, 2); each cell is two world units.
			BaseTile tile = level.GetTile(new Vector2(5, 1));
			Assert.False(Cursor.Active);

			Player.Key("JoystickButton6");
			Assert.True(FlipperManager.Instance.ControllerActive && Cursor.Active);
			float startX = Cursor.transform.position.x;

			// Pushed right, the cursor crosses the board until it highlights the movement tile.
			Renderer highlight = Cursor.tileHighlight.GetComponent<Renderer>();
			Player.SetAxis("JoystickLeftX", 1f);
			// The loop steps up to 60 frames with the stick held right, stopping once the
			// highlight is on and at x = 10, the tile's column.
			for (int i = 0; i < 60 && !(highlight.enabled && Cursor.tileHighlight.position.x == 10f); i++)
			{
				Player.Frame();
			}
			Assert.True(highlight.enabled);
			Assert.True(Cursor.transform.position.x > startX + 6f);

			// Grabbed with the stick still right, the tile moves one cell and counts a flip.
			Player.Key("JoystickButton2");
			Player.SetAxis("JoystickLeftX", 0f);
			Player.Wait(1f);
			Assert.Equal(new Vector3(12f, 2f, 0f), tile.transform.position);
			Assert.Equal(1, level.CurrentFlips);
			Assert.True(Cursor.selectedTileHighlight.GetComponent<Renderer>().enabled);

			// A second press of the same button releases the tile and hides the selection
			// highlight.
			Player.Key("JoystickButton2");
			Assert.False(Cursor.selectedTileHighlight.GetComponent<Renderer>().enabled);

			// The mouse takes over again.
			Player.Tap(100f, 100f);
			Assert.False(FlipperManager.Instance.ControllerActive || Cursor.Active);
		}

		[Fact]
		public void SubmitOnTheFoxPokesItAndTheDPadNudgesItOneCell()
		{
			GameScene.PlayLevel(0, 2);
			Character fox = FlipperManager.Instance.PlayerCharacter;
			Player.Key("JoystickButton6");

			// The cursor starts on the fox.
			Player.Key("JoystickButton0");
			Assert.True(fox.animator.GetBool("poke"));
			Player.Wait(1f);
			Assert.Equal(new Vector3(2f, 3f, 0f), fox.transform.position);

			// A single frame of D-pad right moves the fox one cell, two units, from x = 2 to x =
			// 4.
			Player.SetAxis("JoystickDPadX", 1f);
			Player.Frame();
			Player.SetAxis("JoystickDPadX", 0f);
			Player.Wait(2f);
			Assert.Equal(new Vector3(4f, 3f, 0f), fox.transform.position);
		}

		[Fact]
		public void AMenuButtonGrowsWhenTheControllerSelectsItAndReturnsWhenDeselected()
		{
			GameScene.PlayLevel(0, 2);
			Transform restart = UI.Instance.ScreenMenu.ButtonRestart.transform;
			Player.Key("JoystickButton6");

			// JoystickButton7 opens the menu and selects Restart. The selected button is drawn at
			// scale 1.4 and tilted 20 degrees, and the board cursor hides while the menu is open.
			Player.Key("JoystickButton7");
			Player.Wait(0.5f);
			Assert.True(UI.Instance.ScreenMenu.IsMenuVisible);
			Assert.Same(restart.gameObject, UI.SelectedObject);
			Assert.Equal(1.4f, restart.localScale.x, 3);
			Assert.Equal(20f, restart.localRotation.eulerAngles.z, 2);
			Assert.False(Cursor.Active);

			// JoystickButton1 closes the menu. Restart returns to its normal scale and angle, and
			// the cursor comes back.
			Player.Key("JoystickButton1");
			Player.Wait(0.5f);
			Assert.False(UI.Instance.ScreenMenu.IsMenuVisible);
			Assert.Equal(Vector3.one, restart.localScale);
			Assert.Equal(0f, restart.localRotation.eulerAngles.z, 2);
			Assert.True(Cursor.Active);
		}

		[Fact]
		public void TheStickMovesTheMenuSelectionWithItsGuideAndAPressesIt()
		{
			GameScene.Start();
			ScreenMenu menu = UI.Instance.ScreenMenu;
			// In world select, the opened menu first selects the restore-transactions button.
			Player.Key("JoystickButton7");
			Player.Wait(0.5f);
			Assert.Same(menu.ButtonRestoreTransactions.gameObject, UI.SelectedObject);

			// Half a second of stick down moves the selection to the SFX button and shows its
			// button guide.
			Player.SetAxis("JoystickLeftY", -1f);
			Player.Wait(0.5f);
			Player.SetAxis("JoystickLeftY", 0f);
			Assert.Same(menu.ButtonSFX.gameObject, UI.SelectedObject);
			Assert.True(menu.ButtonSFX.GetComponent<ControllerButtonGuide>().buttonGuideImage.enabled);

			// Pressing A on SFX turns sound effects off in the save.
			Player.Key("JoystickButton0");
			Assert.False(SaveGameManager.Active.SFX);
		}
	}
}
