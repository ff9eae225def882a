using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Builds the prefab Screens/CoinDisplay: the coin counter UI parents to the overlay canvas, with
	/// its background (shown on the customisation screen only) and its places on the two screens.
	/// </summary>
	public static class CoinDisplayPrefab
	{
		[Prefab("Screens/CoinDisplay")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("CoinDisplay", typeof(RectTransform));
			ScreenCoinDisplay coinDisplay = root.AddComponent<ScreenCoinDisplay>();
			Transform t = root.transform;

			coinDisplay.background = UIBuilder.AddImage(t, "Background", Vector2.zero);
			coinDisplay.coinText = UIBuilder.AddText(t, "CoinText", new Vector2(30f, 0f), "0");
			coinDisplay.customisationScreenPos = new Vector2(760f, 460f);
			coinDisplay.postGameScreenPos = new Vector2(0f, 300f);
			return root;
		}
	}
}
