using UnityEngine;

namespace Briteto
{
	public class ControllerButtonGuideTutorial : ControllerButtonGuide
	{
		public TutorialHand controllingHand;
		
		/// <summary>
		/// Controller input never enables this guide here; while a hand is assigned only the
		/// non-controller call gets through, and without one nothing changes.
		/// </summary>
		public override void SetUsingController(bool usingController)
		{
			// When the tutorial hand is controlling this button guide, only allow the "not using controller"
			// version to set this icon
			if( controllingHand != null && !usingController )
			{
				base.SetUsingController(usingController);
			}
		}
	}
}
