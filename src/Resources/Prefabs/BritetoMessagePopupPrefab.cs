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
			popup.HeadingText = UIBuilder.AddText(root.transform, "Heading", Vector2.zero, string.Empty);
			popup.BodyText = UIBuilder.AddText(root.transform, "Body", Vector2.zero, string.Empty);
			popup.ButtonOK = UIBuilder.AddLabelledButton(root.transform, "ButtonOK", Vector2.zero, "hud_ok");
			popup.ButtonURLNoThanks = UIBuilder.AddLabelledButton(root.transform, "ButtonURLNoThanks", Vector2.zero, "hud_no_thanks");
			popup.ButtonURLNoThanks.gameObject.SetActive(false);
			return root;
		}
	}
}
