using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// Builds the prefab Screens/ScreenMessages: the message screen (ScreenMessages) with its message
	/// manager, the dimmed background shown under the popups, and the object the popups go under.
	/// </summary>
	public static class ScreenMessagesPrefab
	{
		[Prefab("Screens/ScreenMessages")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("ScreenMessages", typeof(RectTransform));
			ScreenMessages screen = root.AddComponent<ScreenMessages>();
			BritetoMessageManager messageManager = root.AddComponent<BritetoMessageManager>();

			Image background = UIBuilder.AddImage(root.transform, "Background", Vector2.zero);
			background.color = new Color(0f, 0f, 0f, 0.5f);
			screen.Background = background.gameObject;
			screen.Background.SetActive(false);

			GameObject popups = UIBuilder.AddObject(root.transform, "Popups", Vector2.zero);

			// The inspector's values of the manager's private serialized fields.
			BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
			typeof(BritetoMessageManager).GetField("messagePopupPrefab", flags).SetValue(messageManager, Resources.Load<GameObject>("Prefabs/BritetoMessagePopup"));
			typeof(BritetoMessageManager).GetField("popupParent", flags).SetValue(messageManager, popups.transform);
			return root;
		}
	}
}
