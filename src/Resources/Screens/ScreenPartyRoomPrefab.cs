using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Builds the prefab Screens/ScreenPartyRoom: the room's title and its next and quit buttons
	/// (ScreenPartyRoom wires them itself). It is saved inactive, so its OnEnable (which reads the
	/// save) first runs when the party room shows it, not during UI.Awake.
	/// </summary>
	public static class ScreenPartyRoomPrefab
	{
		[Prefab("Screens/ScreenPartyRoom")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("ScreenPartyRoom", typeof(RectTransform));
			ScreenPartyRoom screen = root.AddComponent<ScreenPartyRoom>();
			Transform t = root.transform;

			screen.RoomTitle = UIBuilder.AddText(t, "RoomTitle", new Vector2(0f, 440f), string.Empty);
			screen.ButtonNext = UIBuilder.AddLabelledButton(t, "ButtonNext", new Vector2(760f, -440f), "party_room_next");
			screen.ButtonInGameQuit = UIBuilder.AddLabelledButton(t, "ButtonInGameQuit", new Vector2(-760f, -440f), "party_room_quit");
			screen.ButtonQuit = UIBuilder.AddLabelledButton(t, "ButtonQuit", new Vector2(-760f, -440f), "party_room_quit");

			root.SetActive(false);
			return root;
		}
	}
}
