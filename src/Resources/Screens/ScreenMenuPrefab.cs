using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// Builds the prefab Screens/ScreenMenu: the menu button and the panel that slides down from
	/// above the screen. ScreenMenu wires every button's listener itself in Start.
	/// </summary>
	public static class ScreenMenuPrefab
	{
		[Prefab("Screens/ScreenMenu")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("ScreenMenu", typeof(RectTransform));
			ScreenMenu menu = root.AddComponent<ScreenMenu>();
			Transform t = root.transform;

			menu.ButtonMenu = UIBuilder.AddButton(t, "ButtonMenu", new Vector2(880f, 460f));

			// ShowMenu slides the panel only in y, from where it is built to PanelMenuPosition.
			menu.PanelMenu = UIBuilder.AddImage(t, "PanelMenu", new Vector2(800f, 900f)).gameObject;
			menu.PanelMenuPosition = new Vector3(800f, 120f, 0f);
			Transform panel = menu.PanelMenu.transform;

			// Restart, restore purchases and cutscene share the top slot: SetQuitAndRestartEnabled
			// shows one of them. Quit and credits likewise share the bottom slot.
			menu.ButtonRestart = AddMenuButton(panel, "ButtonRestart", 300f, "menu_restart");
			menu.ButtonRestoreTransactions = AddMenuButton(panel, "ButtonRestoreTransactions", 300f, "hud_restore_transactions_title");
			menu.ButtonCutscene = AddMenuButton(panel, "ButtonCutscene", 300f, "menu_cutscene");
			menu.ButtonSFX = AddToggleButton(panel, "ButtonSFX", 180f, "Sprites/Menu/SoundOn", "Sprites/Menu/SoundOff");
			menu.ButtonMusic = AddToggleButton(panel, "ButtonMusic", 60f, "Sprites/Menu/MusicOn", "Sprites/Menu/MusicOff");
			menu.ButtonCharacter = AddMenuButton(panel, "ButtonCharacter", -60f, "menu_character");
			menu.ButtonQuit = AddMenuButton(panel, "ButtonQuit", -180f, "menu_quit");
			menu.ButtonCredits = AddMenuButton(panel, "ButtonCredits", -180f, "menu_credits");

			menu.CharacterCustomisationTutorialHand = UIBuilder.AddImage(menu.ButtonCharacter.transform, "CharacterCustomisationTutorialHand", new Vector2(-90f, -40f)).gameObject;
			menu.characterButtonParticles = UIBuilder.AddParticles(menu.ButtonCharacter.transform, "CharacterButtonParticles", Vector3.zero);
			return root;
		}

		/// <summary>
		/// Panel buttons grow and tilt, and show their guide, while a controller selects them.
		/// </summary>
		private static Button AddMenuButton(Transform panel, string name, float y, string labelKey)
		{
			Button button = UIBuilder.AddLabelledButton(panel, name, new Vector2(0f, y), labelKey);
			button.gameObject.AddComponent<MenuButtonHandler>();
			UIBuilder.AddButtonGuide(button.gameObject);
			return button;
		}

		/// <summary>
		/// The image shows the "on" icon and the disabled sprite holds the "off" one; the menu swaps
		/// them on each toggle.
		/// </summary>
		private static Button AddToggleButton(Transform panel, string name, float y, string onSprite, string offSprite)
		{
			Button button = UIBuilder.AddButton(panel, name, new Vector2(0f, y));
			button.gameObject.AddComponent<MenuButtonHandler>();
			UIBuilder.AddButtonGuide(button.gameObject);
			button.GetComponent<Image>().sprite = UIBuilder.LoadSprite(onSprite);
			button.spriteState = new SpriteState { disabledSprite = UIBuilder.LoadSprite(offSprite) };
			return button;
		}
	}
}
