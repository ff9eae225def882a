using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// Builds the prefab Screens/ScreenPartyPack: the dimmed reveal screen with the party pack to tap,
	/// its burst, the continue prompts and the anchors the set's items fly to, one per category.
	/// </summary>
	public static class ScreenPartyPackPrefab
	{
		private static readonly string[] CATEGORY_NAMES = { "Hat", "Scarf", "Shoes", "Skin", "Pet" };

		[Prefab("Screens/ScreenPartyPack")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("ScreenPartyPack", typeof(RectTransform));
			((RectTransform)root.transform).sizeDelta = new Vector2(1920.0f, 1080.0f);
			ScreenPartyPack screen = root.AddComponent<ScreenPartyPack>();

			screen.background = UIBuilder.AddImage(root.transform, "Background", Vector2.zero);
			screen.background.color = new Color(0.0f, 0.0f, 0.0f, 0.75f);
			screen.backgroundEffect = UIBuilder.AddImage(root.transform, "BackgroundEffect", Vector2.zero).gameObject;

			// The pack is found by a ray from the overlay camera, so it sits on the UIOverlay layer
			// with a collider (shallow: that camera stands 171 units in front of the canvas).
			screen.partyPackItem = UIBuilder.AddObject(root.transform, "PartyPack", new Vector2(0.0f, -100.0f));
			screen.partyPackItem.layer = LayerMask.NameToLayer("UIOverlay");
			screen.partyPackItem.AddComponent<Animator>();
			screen.partyPackItem.AddComponent<BoxCollider>().size = new Vector3(400.0f, 400.0f, 100.0f);
			screen.partyPackItem.AddComponent<MeshRenderer>().material = Resources.Load<Material>("CharacterCustomisation/Materials/PartyPack");

			screen.openParticleEffects = new[] { UIBuilder.AddObject(root.transform, "OpenParticles", new Vector2(0.0f, -100.0f)).AddComponent<ParticleSystem>() };
			screen.tapToContinueHand = UIBuilder.AddImage(root.transform, "TapToContinueHand", new Vector2(0.0f, -400.0f)).gameObject.AddComponent<Animator>();
			screen.pressToContinueButtonGuide = UIBuilder.AddImage(root.transform, "PressToContinueButtonGuide", new Vector2(0.0f, -400.0f));

			// The items spread over the screen when the pack opens, then gather at the fox's side.
			screen.itemAnchorPoints = new RectTransform[CATEGORY_NAMES.Length];
			screen.playerItemAnchorPoints = new RectTransform[CATEGORY_NAMES.Length];
			for (int i = 0; i < CATEGORY_NAMES.Length; ++i)
			{
				screen.itemAnchorPoints[i] = (RectTransform)UIBuilder.AddObject(root.transform, "ItemAnchor" + CATEGORY_NAMES[i], new Vector2(-600.0f + 300.0f * i, 150.0f)).transform;
				screen.playerItemAnchorPoints[i] = (RectTransform)UIBuilder.AddObject(root.transform, "PlayerItemAnchor" + CATEGORY_NAMES[i], new Vector2(-500.0f, 200.0f - 100.0f * i)).transform;
			}
			return root;
		}
	}
}
