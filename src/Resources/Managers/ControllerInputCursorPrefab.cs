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

			GameObject hand = CreateChild("Hand", root.transform);
			cursor.ClickerGraphicAnimator = hand.AddComponent<Animator>();
			cursor.handRenderer = hand.AddComponent<MeshRenderer>();
			cursor.handRenderer.sharedMaterial = Resources.Load<Material>("Materials/ControllerCursorHand");

			cursor.tileHighlight = CreateChild("TileHighlight", root.transform).transform;
			cursor.tileHighlight.gameObject.AddComponent<MeshRenderer>();
			cursor.selectedTileHighlight = CreateChild("SelectedTileHighlight", root.transform).transform;
			cursor.selectedTileHighlight.gameObject.AddComponent<MeshRenderer>();
			cursor.selectedTileParticles = CreateChild("SelectedTileParticles", cursor.selectedTileHighlight).AddComponent<ParticleSystem>();

			// Reparented under the UI canvas by ControllerInputCursor.Start.
			GameObject prompt = new GameObject("ButtonPrompt", typeof(RectTransform));
			prompt.transform.SetParent(root.transform, false);
			prompt.AddComponent<Image>().sprite = Resources.Load<Sprite>("ButtonGuides/" + ControllerButtonGuide.DEFAULT_BUTTON_GUIDES_PLATFORM + "/ButtonGuideSelect");
			cursor.buttonPrompt = (RectTransform)prompt.transform;

			return root;
		}

		private static GameObject CreateChild(string name, Transform parent)
		{
			GameObject child = new GameObject(name);
			child.transform.SetParent(parent, false);
			return child;
		}
	}
}
