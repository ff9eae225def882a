// Stand-in of the Google Mobile Ads (AdMob) Unity plugin: an interstitial ad. There is no ad network here: an
// interstitial loads at once, and showing it plays a blank ad that opens and closes at once (OnAdOpening, then
// OnAdClosed). The blank ad offers nothing to buy, so its in-app purchase handler is never called.
using System;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		private bool loaded;

		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId)
		{
		}

		public void LoadAd(AdRequest request)
		{
			loaded = true;
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		/// <summary>Plays the ad once; an interstitial is used up by showing it.</summary>
		public void Show()
		{
			if (!loaded)
			{
				return;
			}
			loaded = false;
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		public void SetInAppPurchaseHandler(IInAppPurchaseHandler handler)
		{
		}
	}
}
