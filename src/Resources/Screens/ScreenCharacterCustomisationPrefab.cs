using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// Builds the prefab Screens/ScreenCharacterCustomisation: the title, the category sidebar (one
	/// button per category plus the item-set page), the scrolling item grid, the back button, the pet
	/// anchor and the tutorial hand.
	/// </summary>
	public static class ScreenCharacterCustomisationPrefab
	{
		/// <summary>
		/// The sidebar's buttons, by category value; the last one opens the item-set page (index Count).
		/// </summary>
		private static readonly string[] CATEGORY_BUTTONS = { "ButtonHat", "ButtonScarf", "ButtonShoes", "ButtonSkin", "ButtonPet", "ButtonItemSets" };
		private static readonly string[] CATEGORY_TITLES = { "hud_hats", "hud_scarves", "hud_shoes", "hud_skins", "hud_pets", "hud_item_sets" };

		/// <summary>
		/// The items of each category, by category value; "None" takes the category's item off.
		/// </summary>
		private static readonly string[][] CATEGORY_ITEMS =
		{
			new[] { "None", "Hat01", "Hat02", "Hat03" },
			new[] { "None", "Scarf01", "Scarf02" },
			new[] { "None", "Shoes01", "Shoes02" },
			new[] { "None", "Skin01", "Skin02" },
			new[] { "None", "Pet01", "Pet02" }
		};

		[Prefab("Screens/ScreenCharacterCustomisation")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("ScreenCharacterCustomisation", typeof(RectTransform));
			ScreenCharacterCustomisation screen = root.AddComponent<ScreenCharacterCustomisation>();

			screen.CharacterCustomisationData = new CharacterCustomisationCategoryData[CATEGORY_ITEMS.Length];
			for (int i = 0; i < CATEGORY_ITEMS.Length; ++i)
			{
				screen.CharacterCustomisationData[i] = new CharacterCustomisationCategoryData { itemNames = CATEGORY_ITEMS[i], numItems = CATEGORY_ITEMS[i].Length };
			}

			screen.titleParent = Child(root.transform, "Title", new Vector2(0.0f, 470.0f));
			UIBuilder.AddLabel(screen.titleParent, "TextTitle", Vector2.zero, "hud_customise");

			screen.categoriesSidebarParent = Child(root.transform, "CategoriesSidebar", new Vector2(860.0f, 0.0f));
			screen.CategorySelectionHighlight = Child(screen.categoriesSidebarParent, "CategorySelectionHighlight", Vector2.zero);
			screen.CategorySelectionHighlight.gameObject.AddComponent<Image>();
			screen.customisationCategoryButtons = new Transform[CATEGORY_BUTTONS.Length];
			for (int i = 0; i < CATEGORY_BUTTONS.Length; ++i)
			{
				Button categoryButton = UIBuilder.AddLabelledButton(screen.categoriesSidebarParent, CATEGORY_BUTTONS[i], new Vector2(0.0f, 300.0f - 120.0f * i), CATEGORY_TITLES[i]);
				UnityEventTools.AddIntPersistentListener(categoryButton.onClick, screen.SetCategory, i);
				screen.customisationCategoryButtons[i] = categoryButton.transform;
			}

			screen.itemsBackgroundParent = Child(root.transform, "ItemsBackground", new Vector2(420.0f, -40.0f));
			screen.itemsBackgroundParent.gameObject.AddComponent<Image>();
			RectTransform scrollArea = Child(screen.itemsBackgroundParent, "ItemsScrollRect", Vector2.zero);
			screen.itemButtonsScrollRect = scrollArea.gameObject.AddComponent<ScrollRect>();
			screen.ItemsParent = Child(scrollArea, "ItemsParent", Vector2.zero);
			screen.ItemsAnchor = Child(screen.itemsBackgroundParent, "ItemsAnchor", new Vector2(-60.0f, 300.0f));
			// Parked buttons wait below the screen and fly up into the grid.
			screen.InactiveItemsParent = Child(screen.itemsBackgroundParent, "InactiveItems", new Vector2(-60.0f, -1200.0f));
			screen.CustomisationItemButtonPrefab = Resources.Load<GameObject>("Prefabs/CharacterCustomisation/CustomisationItemButton");
			screen.partyPackPreviewObject = Resources.Load<GameObject>("Prefabs/CharacterCustomisation/PartyPackPreview");
			screen.playerPreviewPrefab = Resources.Load<GameObject>("Prefabs/CharacterCustomisation/PreviewFox");

			screen.quitBtnParent = Child(root.transform, "QuitButton", new Vector2(-840.0f, -440.0f));
			screen.backButton = UIBuilder.AddLabelledButton(screen.quitBtnParent, "backButton", Vector2.zero, "hud_back");

			// The fox's side buttons, kept still in the world while the screen slides.
			screen.buttonsParent = Child(root.transform, "ActiveButtons", Vector2.zero);
			screen.activeBtnsStaticWorldPos = root.AddComponent<StaticWorldPosition>();
			screen.PetAnchorPoint = Child(root.transform, "PetAnchor", new Vector2(-360.0f, -260.0f));

			// Points at the tutorial's party pack; moved onto the overlay canvas at start.
			GameObject hand = UIBuilder.AddImage(root.transform, "TutorialHand", Vector2.zero).gameObject;
			hand.AddComponent<EffectMove>().movePoints = new[] { Vector3.zero, new Vector3(0.0f, -40.0f, 0.0f) };
			hand.SetActive(false);
			screen.tutorialHand = hand;
			return root;
		}

		private static RectTransform Child(Transform parent, string name, Vector2 anchoredPosition)
		{
			return (RectTransform)UIBuilder.AddObject(parent, name, anchoredPosition).transform;
		}
	}
}
