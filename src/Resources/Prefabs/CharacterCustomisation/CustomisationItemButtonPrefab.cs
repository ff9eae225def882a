using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// Builds the prefab Prefabs/CharacterCustomisation/CustomisationItemButton
	/// (ScreenCharacterCustomisation.CustomisationItemButtonPrefab): one item, item set or party pack
	/// button; its ObjectData holds [0] the label, [1] the background, [2] the coin icon and [3] the
	/// locked label. The item's preview is put under it at run time.
	/// </summary>
	public static class CustomisationItemButtonPrefab
	{
		[Prefab("Prefabs/CharacterCustomisation/CustomisationItemButton")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("CustomisationItemButton", typeof(RectTransform));
			((RectTransform)root.transform).sizeDelta = new Vector2(100.0f, 100.0f);
			root.AddComponent<Button>();
			Transform background = Child(root.transform, "Background").gameObject.AddComponent<Image>().transform;
			Text label = Child(root.transform, "Label").gameObject.AddComponent<Text>();
			Image coinIcon = Child(root.transform, "CoinIcon").gameObject.AddComponent<Image>();
			Text lockedLabel = Child(root.transform, "LockedLabel").gameObject.AddComponent<Text>();
			lockedLabel.text = "hud_locked";
			lockedLabel.gameObject.AddComponent<LocaliseText>();
			root.AddComponent<ObjectData>().data = new Object[] { label, background, coinIcon, lockedLabel };
			// Grows under the controller and scrolls the list to the selected button.
			root.AddComponent<MenuButtonHandlerCustomisationScreen>();
			return root;
		}

		private static Transform Child(Transform parent, string name)
		{
			Transform child = new GameObject(name, typeof(RectTransform)).transform;
			child.SetParent(parent, false);
			return child;
		}
	}
}
