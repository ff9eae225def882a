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
			Transform background = UIBuilder.AddImage(root.transform, "Background", Vector2.zero).transform;
			Text label = UIBuilder.AddText(root.transform, "Label", Vector2.zero, string.Empty);
			Image coinIcon = UIBuilder.AddImage(root.transform, "CoinIcon", Vector2.zero);
			Text lockedLabel = UIBuilder.AddLabel(root.transform, "LockedLabel", Vector2.zero, "hud_locked");
			root.AddComponent<ObjectData>().data = new Object[] { label, background, coinIcon, lockedLabel };
			// Grows under the controller, shows its guide and scrolls the list to the selected button.
			root.AddComponent<MenuButtonHandlerCustomisationScreen>();
			UIBuilder.AddButtonGuide(root);
			return root;
		}
	}
}
