using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>Builds the prefab Tutorials/TutorialHand: the hint hand with its controller button guide.</summary>
	public static class TutorialHandPrefab
	{
		[Prefab("Tutorials/TutorialHand")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("TutorialHand");
			TutorialHand hand = root.AddComponent<TutorialHand>();
			hand.handAnimator = root.AddComponent<Animator>();

			UIBuilder.AddChild(root.transform, "HandModel", Vector3.zero).AddComponent<MeshRenderer>();

			// Reparented under the UI by TutorialHand.Start.
			GameObject guideObject = UIBuilder.AddObject(root.transform, "ButtonGuide", Vector2.zero);
			ControllerButtonGuideTutorial buttonGuide = guideObject.AddComponent<ControllerButtonGuideTutorial>();
			buttonGuide.buttonGuideImage = guideObject.AddComponent<Image>();
			buttonGuide.controllingHand = hand;
			hand.buttonGuide = buttonGuide;

			return root;
		}
	}
}
