using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// Builds the prefab Managers/FlipperAds: the rewarded video (FlipperAds) and interstitial
	/// (FlipperAdMobAds) adverts and the waiting screen shown while an advert loads. UI.Awake puts it
	/// on the overlay canvas.
	/// </summary>
	public static class FlipperAdsPrefab
	{
		[Prefab("Managers/FlipperAds")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("FlipperAds", typeof(RectTransform));
			FlipperAds ads = root.AddComponent<FlipperAds>();
			root.AddComponent<FlipperAdMobAds>();

			Image waitingScreen = UIBuilder.AddImage(root.transform, "WaitingScreen", Vector2.zero);
			waitingScreen.color = new Color(0f, 0f, 0f, 0.5f);
			ads.waitingScreen = waitingScreen.gameObject;
			ads.progressIndicator = UIBuilder.AddImage(waitingScreen.transform, "ProgressIndicator", Vector2.zero);
			ads.waitingScreen.SetActive(false);
			return root;
		}
	}
}
