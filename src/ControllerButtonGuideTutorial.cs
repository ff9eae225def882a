using UnityEngine;

namespace Briteto
{
	public class ControllerButtonGuideTutorial : ControllerButtonGuide
	{
		public TutorialHand controllingHand;
		
		/// <summary>
		/// While a hand is assigned only the non-controller call gets through; without one every
		/// call does.
		/// </summary>
		public override void SetUsingController(bool usingController)
		{
			// When the tutorial hand is controlling this button guide, only allow the "not using controller"
			// version to set this icon
			if( controllingHand == null || !usingController )
			{
				base.SetUsingController(usingController);
			}
		}
	}
}
