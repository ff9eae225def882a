/*
 * Builds the world select menu: every text, image and button is created under a RectTransform root
 * and handed to a ScreenWorldSelect field, and each button is wired to one of its methods. The
 * world arrows use UnityEventTools from UnityEditor, so this builder needs the editor; their step
 * of 1 or -1 is stored in the button's serialized onClick. The per-world arrays at the end are
 * read by theme index, and the root is switched off last so that it is saved inactive.
 */
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// Builds the prefab Screens/ScreenWorldSelect, the main menu. It is saved inactive, so its
	/// OnEnable (which needs FlipperManager) first runs when UI.EnableWorldSelect shows it, not
	/// during UI.Awake.
	/// </summary>
	public static class ScreenWorldSelectPrefab
	{
		[Prefab("Screens/ScreenWorldSelect")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("ScreenWorldSelect", typeof(RectTransform));
			// Its states are named after the themes (the title animation).
			root.AddComponent<Animator>();
			ScreenWorldSelect screen = root.AddComponent<ScreenWorldSelect>();
			Transform t = root.transform;

			// Title: tapping the world's name enters it, as the play button does.
			screen.titleBackground = UIBuilder.AddImage(t, "TitleBackground", new Vector2(0f, 380f));
			// The name text shares the background's position (0, 380) and is drawn over it because
			// it is the later sibling.
			screen.worldText = UIBuilder.AddText(t, "worldText", new Vector2(0f, 380f), string.Empty);
			screen.worldText.gameObject.AddComponent<Button>().onClick.AddListener(screen.EnterWorld);
			screen.titleGradient = screen.worldText.gameObject.AddComponent<Gradient>();
			screen.titleShadow = screen.worldText.gameObject.AddComponent<Shadow>();
			screen.featuringText = UIBuilder.AddText(t, "featuringText", new Vector2(0f, 260f), string.Empty);
			screen.characterName = UIBuilder.AddText(t, "characterName", new Vector2(0f, 200f), string.Empty);
			screen.characterNameGradient = screen.characterName.gameObject.AddComponent<Gradient>();

			screen.badgesHolder = UIBuilder.AddObject(t, "BadgesHolder", new Vector2(0f, -260f)).transform;
			// numBadges is offset 40 to the right inside BadgesHolder, so moving the holder also
			// moves the count.
			screen.numBadges = UIBuilder.AddText(screen.badgesHolder, "numBadges", new Vector2(40f, 0f), string.Empty);

			// The purchase button hides for a bought world, and the world pack with it.
			screen.buttonPurchaseWorld = UIBuilder.AddLabelledButton(t, "buttonPurchaseWorld", new Vector2(-220f, -400f), "world_select_unlock", screen.PurchaseWorld);
			// As children of the purchase button, the price text and the pack button go wherever
			// the purchase button goes; the pack button sits 100 below it.
			screen.worldPriceText = UIBuilder.AddText(screen.buttonPurchaseWorld.transform, "worldPriceText", new Vector2(0f, -30f), string.Empty);
			UIBuilder.AddLabelledButton(screen.buttonPurchaseWorld.transform, "ButtonPurchaseWorldPack", new Vector2(0f, -100f), "world_select_unlock_all", screen.PurchaseWorldPack);

			// This button also calls EnterWorld; its play text and ads status text are children
			// placed 50 apart.
			screen.buttonContinueWithTrailers = UIBuilder.AddButton(t, "buttonContinueWithTrailers", new Vector2(220f, -400f), screen.EnterWorld);
			screen.playGameText = UIBuilder.AddText(screen.buttonContinueWithTrailers.transform, "playGameText", new Vector2(0f, 20f), string.Empty);
			// playText is the RectTransform of playGameText's own object, not a separate child.
			screen.playText = screen.playGameText.GetComponent<RectTransform>();
			screen.adsStatusText = UIBuilder.AddText(screen.buttonContinueWithTrailers.transform, "adsStatusText", new Vector2(0f, -30f), string.Empty);

			Button nextWorldButton = UIBuilder.AddButton(t, "nextWorldArrow", new Vector2(820f, 0f));
			// A persistent listener saves both the method and its int with the prefab: this arrow
			// passes 1, and the arrow at x -820 passes -1.
			UnityEventTools.AddIntPersistentListener(nextWorldButton.onClick, screen.IncrementWorldSelect, 1);
			screen.nextWorldArrow = nextWorldButton.GetComponent<RectTransform>();
			Button prevWorldButton = UIBuilder.AddButton(t, "prevWorldArrow", new Vector2(-820f, 0f));
			UnityEventTools.AddIntPersistentListener(prevWorldButton.onClick, screen.IncrementWorldSelect, -1);
			screen.prevWorldArrow = prevWorldButton.GetComponent<RectTransform>();

			screen.buttonQuitGame = UIBuilder.AddButton(t, "buttonQuitGame", new Vector2(-860f, 460f), screen.DisplayQuitGameConfirm);
			UIBuilder.AddButton(t, "ButtonPlayGameIntro", new Vector2(760f, 460f), screen.PlayGameIntroCutscene);

			screen.versionNumberText = UIBuilder.AddText(t, "versionNumberText", new Vector2(820f, -500f), string.Empty);
			// SetVersionNumber is given the same Text that the screen holds as versionNumberText.
			screen.versionNumberText.gameObject.AddComponent<SetVersionNumber>().textComp = screen.versionNumberText;

			// Quit confirmation: the dimmed overlay and the panel that slides in with its buttons.
			screen.quitGameScreen = UIBuilder.AddObject(t, "QuitGameScreen", Vector2.zero);
			screen.quitGameScreenOverlay = UIBuilder.AddImage(screen.quitGameScreen.transform, "QuitGameScreenOverlay", Vector2.zero);
			// The overlay is black at 60% alpha, so it dims whatever lies behind the quit panel.
			screen.quitGameScreenOverlay.color = new Color(0f, 0f, 0f, 0.6f);
			// The question and both buttons are children of this RectTransform, so they move with
			// the panel.
			screen.quitGameScreenBackground = UIBuilder.AddImage(screen.quitGameScreen.transform, "QuitGameScreenBackground", Vector2.zero).GetComponent<RectTransform>();
			UIBuilder.AddLabel(screen.quitGameScreenBackground, "QuitGameQuestion", new Vector2(0f, 60f), "world_select_quit_confirm");
			screen.buttonCancelQuitGameConfirm = UIBuilder.AddLabelledButton(screen.quitGameScreenBackground, "buttonCancelQuitGameConfirm", new Vector2(-150f, -80f), "hud_no", screen.HideQuitGameConfirm);
			UIBuilder.AddLabelledButton(screen.quitGameScreenBackground, "ButtonQuitGameConfirm", new Vector2(150f, -80f), "hud_yes", screen.QuitGame);

			// Per-world values, indexed by theme.
			screen.characterLocalisationCodesPerWorld = new[] { "world_select_character_World_00", "world_select_character_World_01", "world_select_character_World_02", "world_select_character_World_03" };
			// All four worlds use the same featuring key.
			screen.featuringTextCodesPerWorld = new[] { "world_select_featuring", "world_select_featuring", "world_select_featuring", "world_select_featuring" };
			// This array takes its length from LevelTheme.WorldCount, while the key and colour
			// arrays are written with four entries each, so they line up only while WorldCount is
			// 4.
			screen.titleBackgroundsPerWorld = new Sprite[(int)FlipperLevelManager.LevelTheme.WorldCount];
			for (int i = 0; i < screen.titleBackgroundsPerWorld.Length; i++)
			{
				screen.titleBackgroundsPerWorld[i] = UIBuilder.LoadSprite("Sprites/WorldSelect/Title_World_0" + i);
			}
			screen.titleShadowColour = new[] { new Color32(40, 90, 150, 255), new Color32(40, 120, 40, 255), new Color32(150, 70, 20, 255), new Color32(60, 20, 110, 255) };
			screen.featuringTextColor = new[] { new Color32(255, 255, 255, 255), new Color32(255, 250, 210, 255), new Color32(255, 230, 190, 255), new Color32(230, 210, 255, 255) };
			screen.titleGradientTopColours = new[] { new Color32(255, 255, 255, 255), new Color32(250, 255, 200, 255), new Color32(255, 230, 120, 255), new Color32(120, 255, 255, 255) };
			screen.titleGradientBottomColours = new[] { new Color32(120, 200, 255, 255), new Color32(120, 220, 90, 255), new Color32(255, 130, 60, 255), new Color32(230, 90, 255, 255) };
			// These fields share the title arrays rather than copying them, so changing an element
			// through either field changes it for both.
			screen.characterNameGradientTopColours = screen.titleGradientTopColours;
			screen.characterNameGradientBottomColours = screen.titleGradientBottomColours;

			root.SetActive(false);
			return root;
		}
	}
}
