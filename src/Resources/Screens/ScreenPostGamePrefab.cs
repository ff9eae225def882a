/*
 * Lays out the post-game screen under a RectTransform root and hands each text, badge and button
 * to a ScreenPostGame field, wiring the buttons to its click handlers. Value texts start empty
 * while labels get fixed keys, so no number shows until something sets the texts. AddBadge returns
 * the badge and hands back its marker through an out argument, which writes straight into the
 * screen's field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// Builds the prefab Screens/ScreenPostGame. It is saved inactive: UI.Awake leaves it as built,
	/// and ScreenPostGame.PostGame shows it when a level is finished.
	/// </summary>
	public static class ScreenPostGamePrefab
	{
		[Prefab("Screens/ScreenPostGame")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("ScreenPostGame", typeof(RectTransform));
			ScreenPostGame screen = root.AddComponent<ScreenPostGame>();
			Transform t = root.transform;

			// A turning shine behind the badges.
			UIBuilder.AddImage(t, "Shine", new Vector2(0f, 120f)).gameObject.AddComponent<EffectRotation>().rotationSpeed = 20f;

			UIBuilder.AddLabel(t, "LevelLabel", new Vector2(-60f, 420f), "post_game_level");
			screen.LevelNumberText = UIBuilder.AddText(t, "LevelNumberText", new Vector2(60f, 420f), string.Empty);

			// The badges sit in a row at x -160, 0 and 160 and y 120, each with its marker 70
			// below it.
			screen.FinishedBadge = AddBadge(t, "FinishedBadge", -160f, out screen.NewFinished);
			screen.CoinsBadge = AddBadge(t, "CoinsBadge", 0f, out screen.NewCoins);
			screen.ParBadge = AddBadge(t, "ParBadge", 160f, out screen.NewPar);

			// Results in two columns: this run, and the best before it.
			UIBuilder.AddLabel(t, "BestLabel", new Vector2(200f, -20f), "post_game_best");
			UIBuilder.AddLabel(t, "FlipsLabel", new Vector2(-250f, -80f), "post_game_flips");
			// This run's values sit at x 0 and the best ones at x 200, under BestLabel; par has no
			// best column.
			screen.FlipsText = UIBuilder.AddText(t, "FlipsText", new Vector2(0f, -80f), string.Empty);
			screen.BestFlipsText = UIBuilder.AddText(t, "BestFlipsText", new Vector2(200f, -80f), string.Empty);
			UIBuilder.AddLabel(t, "ParLabel", new Vector2(-250f, -130f), "post_game_par");
			screen.ParText = UIBuilder.AddText(t, "ParText", new Vector2(0f, -130f), string.Empty);
			UIBuilder.AddLabel(t, "CoinsLabel", new Vector2(-250f, -180f), "post_game_coins");
			screen.CoinsText = UIBuilder.AddText(t, "CoinsText", new Vector2(0f, -180f), string.Empty);
			screen.BestCoinsText = UIBuilder.AddText(t, "BestCoinsText", new Vector2(200f, -180f), string.Empty);

			screen.ButtonLevelSelect = UIBuilder.AddLabelledButton(t, "ButtonLevelSelect", new Vector2(-300f, -380f), "post_game_quit", screen.OnButtonLevelSelectClicked);
			screen.ButtonRetry = UIBuilder.AddLabelledButton(t, "ButtonRetry", new Vector2(0f, -380f), "post_game_retry", screen.OnButtonRetryClicked);
			screen.ButtonNextLevel = UIBuilder.AddLabelledButton(t, "ButtonNextLevel", new Vector2(300f, -380f), "post_game_next", screen.OnButtonNextLevelClicked);
			// ButtonPartyRoom takes the same spot as ButtonRetry, (0, -380), so the two overlap
			// whenever both are active.
			screen.ButtonPartyRoom = UIBuilder.AddLabelledButton(t, "ButtonPartyRoom", new Vector2(0f, -380f), "post_game_party_room", screen.OnButtonPartyRoomClicked);

			// An arrow bobbing over the party room button.
			EffectMove arrowMove = UIBuilder.AddImage(screen.ButtonPartyRoom.transform, "PartyRoomArrow", new Vector2(0f, 90f)).gameObject.AddComponent<EffectMove>();
			// The two points are y 110 and y 90, so the bob spans 20 units, and the lower point is
			// where the arrow is placed.
			arrowMove.movePoints = new[] { new Vector3(0f, 110f, 0f), new Vector3(0f, 90f, 0f) };

			root.SetActive(false);
			return root;
		}

		/// <summary>
		/// A badge icon with its "new" marker.
		/// </summary>
		private static Image AddBadge(Transform parent, string name, float x, out GameObject newMarker)
		{
			Image badge = UIBuilder.AddImage(parent, name, new Vector2(x, 120f));
			newMarker = UIBuilder.AddLabel(badge.transform, "New", new Vector2(0f, -70f), "post_game_new").gameObject;
			return badge;
		}
	}
}
