using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the prefab Screens/ScreenHUD: the zoom reset button and the flips left until par.</summary>
	public static class ScreenHUDPrefab
	{
		[Prefab("Screens/ScreenHUD")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("ScreenHUD", typeof(RectTransform));
			ScreenHUD hud = root.AddComponent<ScreenHUD>();
			Transform t = root.transform;

			hud.BtnZoom = UIBuilder.AddButton(t, "BtnZoom", new Vector2(860f, -440f));
			hud.BtnZoom.onClick.AddListener(hud.OnZoomClicked);
			// A level starts at the reset zoom.
			hud.BtnZoom.interactable = false;

			UIBuilder.AddLabel(t, "FlipsUntilParLabel", new Vector2(-820f, 480f), "hud_flips_to_par");
			hud.FlipsUntilParText = UIBuilder.AddText(t, "FlipsUntilParText", new Vector2(-820f, 430f), string.Empty);
			return root;
		}
	}
}
