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

			GameObject handModel = new GameObject("HandModel");
			handModel.transform.SetParent(root.transform, false);
			handModel.AddComponent<MeshRenderer>();

			// Reparented under the UI by TutorialHand.Start.
			GameObject guideObject = new GameObject("ButtonGuide", typeof(RectTransform));
			guideObject.transform.SetParent(root.transform, false);
			ControllerButtonGuideTutorial buttonGuide = guideObject.AddComponent<ControllerButtonGuideTutorial>();
			buttonGuide.buttonGuideImage = guideObject.AddComponent<Image>();
			buttonGuide.controllingHand = hand;
			hand.buttonGuide = buttonGuide;

			return root;
		}
	}
}
