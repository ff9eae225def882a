using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>Builds the prefab Screens/ScreenPurchaseIAP: a dimmed screen saying a purchase is on its way.</summary>
	public static class ScreenPurchaseIAPPrefab
	{
		[Prefab("Screens/ScreenPurchaseIAP")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("ScreenPurchaseIAP", typeof(RectTransform));
			root.AddComponent<ScreenPurchaseIAP>();
			root.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);
			UIBuilder.AddLabel(root.transform, "TextPurchasing", Vector2.zero, "hud_purchasing");
			return root;
		}
	}
}
