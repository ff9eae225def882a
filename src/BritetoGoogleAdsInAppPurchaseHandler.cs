using GoogleMobileAds.Api;
using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Receives the purchases the player makes from an AdMob advert. The purchase itself reaches the
	/// game through the store; this handler is told it finished.
	/// </summary>
	public class BritetoGoogleAdsInAppPurchaseHandler : IInAppPurchaseHandler
	{
		public void OnInAppPurchaseFinished(IInAppPurchaseResult result)
		{
			ProcessCompletedInAppPurchase(result);
		}

		public virtual void ProcessCompletedInAppPurchase(IInAppPurchaseResult result)
		{
			Debug.Log("In-app purchase from an advert completed: " + result);
		}
	}
}
