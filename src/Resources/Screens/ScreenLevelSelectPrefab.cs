using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// Builds the prefab Screens/ScreenLevelSelect. It is saved active: UI.EnableLevelSelect fills
	/// the pages before it first shows the screen, so its Awake (which builds the 60 level buttons)
	/// must run when UI.Awake instantiates it.
	/// </summary>
	public static class ScreenLevelSelectPrefab
	{
		[Prefab("Screens/ScreenLevelSelect")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("ScreenLevelSelect", typeof(RectTransform));
			ScreenLevelSelect screen = root.AddComponent<ScreenLevelSelect>();
			Transform t = root.transform;
			screen.LevelSelectButtonPrefab = Resources.Load<GameObject>("Prefabs/LevelSelectButton");

			// The banner is hidden during the world's intro cutscene.
			Transform banner = UIBuilder.AddObject(t, "WorldTitleBanner", new Vector2(0f, 420f)).transform;
			screen.worldBackground = UIBuilder.AddImage(banner, "WorldBackground", Vector2.zero);
			screen.WorldTitle = UIBuilder.AddText(banner, "WorldTitle", Vector2.zero, string.Empty);
			screen.worldTitleGradient = screen.WorldTitle.gameObject.AddComponent<Gradient>();
			screen.worldTitleShadow = screen.WorldTitle.gameObject.AddComponent<Shadow>();
			screen.worldBackgrounds = new Sprite[(int)FlipperLevelManager.LevelTheme.WorldCount];
			for (int i = 0; i < screen.worldBackgrounds.Length; i++)
			{
				screen.worldBackgrounds[i] = UIBuilder.LoadSprite("Sprites/LevelSelect/Background_World_0" + i);
			}

			screen.ButtonWorldSelectLogo = UIBuilder.AddButton(t, "ButtonWorldSelectLogo", new Vector2(-820f, 440f), screen.LoadWorldSelect);
			// The back button slides in from below; worldSelect is its RectTransform.
			screen.ButtonReturnToWorldSelect = UIBuilder.AddLabelledButton(t, "ButtonReturnToWorldSelect", new Vector2(-700f, -440f), "level_select_world_select", screen.LoadWorldSelect);
			screen.worldSelect = screen.ButtonReturnToWorldSelect.GetComponent<RectTransform>();

			screen.ButtonLevelSelectNext = UIBuilder.AddButton(t, "ButtonLevelSelectNext", new Vector2(760f, -10f));
			UnityEventTools.AddIntPersistentListener(screen.ButtonLevelSelectNext.onClick, screen.IncrementLevelSelect, 1);
			screen.ButtonLevelSelectPrev = UIBuilder.AddButton(t, "ButtonLevelSelectPrev", new Vector2(-760f, -10f));
			UnityEventTools.AddIntPersistentListener(screen.ButtonLevelSelectPrev.onClick, screen.IncrementLevelSelect, -1);

			// Its listener is added by the screen's Awake.
			screen.ButtonPartyRoom = UIBuilder.AddLabelledButton(t, "ButtonPartyRoom", new Vector2(700f, -440f), "level_select_party_room");
			screen.partyRoomBalloons = UIBuilder.AddImage(screen.ButtonPartyRoom.transform, "PartyRoomBalloons", new Vector2(0f, 80f)).transform;

			// Debug only: the screen parks it off screen.
			screen.ResetProfileButton = UIBuilder.AddButton(t, "ResetProfileButton", new Vector2(1000f, 0f), screen.ResetProfile);

			screen.LevelUncompletedBadgeParticleEffect = UIBuilder.AddParticles(t, "LevelUncompletedBadgeParticles", Vector3.zero);
			screen.CoinsUncollectedBadgeParticleEffect = UIBuilder.AddParticles(t, "CoinsUncollectedBadgeParticles", Vector3.zero);
			screen.ParUnbeatenBadgeParticleEffect = UIBuilder.AddParticles(t, "ParUnbeatenBadgeParticles", Vector3.zero);
			return root;
		}
	}
}
