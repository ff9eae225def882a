/*
 * Assembles the gamepad cursor: a root with a ControllerInputCursor component whose fields point
 * at children built here, namely the animated hand, two tile highlight meshes, particles under the
 * selected highlight and a button prompt image. Each field is set as soon as its child exists, so
 * the saved component starts with every reference filled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>Builds the prefab Managers/ControllerInputCursor: the gamepad hand cursor.</summary>
	public static class ControllerInputCursorPrefab
	{
		[Prefab("Managers/ControllerInputCursor")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("ControllerInputCursor");
			ControllerInputCursor cursor = root.AddComponent<ControllerInputCursor>();

			GameObject hand = UIBuilder.AddChild(root.transform, "Hand", Vector3.zero);
			cursor.ClickerGraphicAnimator = hand.AddComponent<Animator>();
			cursor.handRenderer = hand.AddComponent<MeshRenderer>();
			// Resources.Load gives null when no material sits at that path, which would leave the
			// hand renderer without one.
			cursor.handRenderer.sharedMaterial = Resources.Load<Material>("Materials/ControllerCursorHand");

			cursor.tileHighlight = UIBuilder.AddChild(root.transform, "TileHighlight", Vector3.zero).transform;
			cursor.tileHighlight.gameObject.AddComponent<MeshRenderer>();
			cursor.selectedTileHighlight = UIBuilder.AddChild(root.transform, "SelectedTileHighlight", Vector3.zero).transform;
			cursor.selectedTileHighlight.gameObject.AddComponent<MeshRenderer>();
			cursor.selectedTileParticles = UIBuilder.AddParticles(cursor.selectedTileHighlight, "SelectedTileParticles", Vector3.zero);

			// Reparented under the UI canvas by ControllerInputCursor.Start.
			Image prompt = UIBuilder.AddImage(root.transform, "ButtonPrompt", Vector2.zero);
			prompt.sprite = UIBuilder.LoadSprite("ButtonGuides/" + ControllerButtonGuide.DEFAULT_BUTTON_GUIDES_PLATFORM + "/ButtonGuideSelect");
			cursor.buttonPrompt = (RectTransform)prompt.transform;

			return root;
		}
	}
}
