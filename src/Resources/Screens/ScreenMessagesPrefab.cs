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

			screen.Background = new GameObject("Background", typeof(RectTransform));
			screen.Background.transform.SetParent(root.transform, false);
			screen.Background.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);
			screen.Background.SetActive(false);

			GameObject popups = new GameObject("Popups", typeof(RectTransform));
			popups.transform.SetParent(root.transform, false);

			// The inspector's values of the manager's private serialized fields.
			BindingFlags field = BindingFlags.NonPublic | BindingFlags.Instance;
			typeof(BritetoMessageManager).GetField("messagePopupPrefab", field).SetValue(messageManager, Resources.Load<GameObject>("Prefabs/BritetoMessagePopup"));
			typeof(BritetoMessageManager).GetField("popupParent", field).SetValue(messageManager, popups.transform);
			return root;
		}
	}
}
