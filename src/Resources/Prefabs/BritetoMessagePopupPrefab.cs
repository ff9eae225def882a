using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// Builds the prefab Prefabs/BritetoMessagePopup: a message panel with its heading, body and OK
	/// button; the No Thanks button of a link message is hidden. BritetoMessageManager makes one per
	/// message.
	/// </summary>
	public static class BritetoMessagePopupPrefab
	{
		[Prefab("Prefabs/BritetoMessagePopup")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("BritetoMessagePopup", typeof(RectTransform));
			root.AddComponent<Image>();
			BritetoMessagePopup popup = root.AddComponent<BritetoMessagePopup>();
			popup.HeadingText = AddText(root.transform, "Heading", string.Empty);
			popup.BodyText = AddText(root.transform, "Body", string.Empty);
			popup.ButtonOK = AddButton(root.transform, "ButtonOK", "hud_ok");
			popup.ButtonURLNoThanks = AddButton(root.transform, "ButtonURLNoThanks", "hud_no_thanks");
			popup.ButtonURLNoThanks.gameObject.SetActive(false);
			return root;
		}

		private static Text AddText(Transform parent, string name, string text)
		{
			GameObject textObject = new GameObject(name, typeof(RectTransform));
			textObject.transform.SetParent(parent, false);
			Text label = textObject.AddComponent<Text>();
			label.text = text;
			return label;
		}

		/// <summary>A button with a localised label (the label is its key).</summary>
		private static Button AddButton(Transform parent, string name, string labelKey)
		{
			GameObject buttonObject = new GameObject(name, typeof(RectTransform));
			buttonObject.transform.SetParent(parent, false);
			buttonObject.AddComponent<Image>();
			Button button = buttonObject.AddComponent<Button>();
			AddText(buttonObject.transform, "Text", labelKey).gameObject.AddComponent<LocaliseText>();
			return button;
		}
	}
}
