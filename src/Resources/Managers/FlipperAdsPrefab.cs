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

			GameObject waitingScreen = new GameObject("WaitingScreen", typeof(RectTransform));
			waitingScreen.transform.SetParent(root.transform, false);
			waitingScreen.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);
			waitingScreen.SetActive(false);
			ads.waitingScreen = waitingScreen;

			GameObject progress = new GameObject("ProgressIndicator", typeof(RectTransform));
			progress.transform.SetParent(waitingScreen.transform, false);
			ads.progressIndicator = progress.AddComponent<Image>();
			return root;
		}
	}
}
