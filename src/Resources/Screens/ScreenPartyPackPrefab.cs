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

			screen.background = Child(root.transform, "Background", Vector3.zero).AddComponent<Image>();
			screen.background.color = new Color(0.0f, 0.0f, 0.0f, 0.75f);
			screen.backgroundEffect = Child(root.transform, "BackgroundEffect", Vector3.zero);
			screen.backgroundEffect.AddComponent<Image>();

			// The pack is found by a ray from the overlay camera, so it sits on the UIOverlay layer
			// with a collider (shallow: that camera stands 171 units in front of the canvas).
			screen.partyPackItem = Child(root.transform, "PartyPack", new Vector3(0.0f, -100.0f, 0.0f));
			screen.partyPackItem.layer = LayerMask.NameToLayer("UIOverlay");
			screen.partyPackItem.AddComponent<Animator>();
			screen.partyPackItem.AddComponent<BoxCollider>().size = new Vector3(400.0f, 400.0f, 100.0f);
			screen.partyPackItem.AddComponent<MeshRenderer>().material = Resources.Load<Material>("CharacterCustomisation/Materials/PartyPack");

			screen.openParticleEffects = new[] { Child(root.transform, "OpenParticles", new Vector3(0.0f, -100.0f, 0.0f)).AddComponent<ParticleSystem>() };
			screen.tapToContinueHand = Child(root.transform, "TapToContinueHand", new Vector3(0.0f, -400.0f, 0.0f)).AddComponent<Animator>();
			screen.tapToContinueHand.gameObject.AddComponent<Image>();
			screen.pressToContinueButtonGuide = Child(root.transform, "PressToContinueButtonGuide", new Vector3(0.0f, -400.0f, 0.0f)).AddComponent<Image>();

			// The items spread over the screen when the pack opens, then gather at the fox's side.
			screen.itemAnchorPoints = new RectTransform[CATEGORY_NAMES.Length];
			screen.playerItemAnchorPoints = new RectTransform[CATEGORY_NAMES.Length];
			for (int i = 0; i < CATEGORY_NAMES.Length; ++i)
			{
				screen.itemAnchorPoints[i] = (RectTransform)Child(root.transform, "ItemAnchor" + CATEGORY_NAMES[i], new Vector3(-600.0f + 300.0f * i, 150.0f, 0.0f)).transform;
				screen.playerItemAnchorPoints[i] = (RectTransform)Child(root.transform, "PlayerItemAnchor" + CATEGORY_NAMES[i], new Vector3(-500.0f, 200.0f - 100.0f * i, 0.0f)).transform;
			}
			return root;
		}

		private static GameObject Child(Transform parent, string name, Vector3 localPosition)
		{
			GameObject child = new GameObject(name, typeof(RectTransform));
			child.transform.SetParent(parent, false);
			child.transform.localPosition = localPosition;
			return child;
		}
	}
}
