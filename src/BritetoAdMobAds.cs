using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Interstitial adverts through AdMob. An interstitial is loaded ahead; ShowInterstitialAd shows
	/// it and the callback gets Finished, with the attached data, when it closes; then the next one
	/// is loaded.
	/// </summary>
	public class BritetoAdMobAds : MonoBehaviour
	{
		#region Types
		/// <summary>
		/// Shows a message to the player.
		/// </summary>
		public delegate void BritetoMessagingDisplay(BritetoMessage message);
		#endregion

		#region Fields
		public static BritetoAdMobAds Instance { get; private set; }

		/// <summary>
		/// Shown from the request until the advert opens.
		/// </summary>
		public GameObject waitingScreen;

		/// <summary>
		/// Tells the player when no advert can be shown.
		/// </summary>
		public BritetoMessagingDisplay BritetoMessageDisplayCallback { get; set; }

		[SerializeField] private string interstitialAdUnitId = "flipper-interstitial";

		private InterstitialAd interstitial;
		private IInAppPurchaseHandler inAppPurchaseHandler;
		private Action<BritetoAds.AdResult, object> onInterstitialComplete;
		private object interstitialData;
		#endregion

		protected virtual void Awake()
		{
			Instance = this;
			RequestInterstitial();
		}

		#region Public methods
		/// <summary>
		/// Hands purchases made from the interstitials to the handler.
		/// </summary>
		public void SetInterstitialInAppPurchaseListener(BritetoGoogleAdsInAppPurchaseHandler handler)
		{
			inAppPurchaseHandler = handler;
			interstitial.SetInAppPurchaseHandler(handler);
		}

		/// <summary>
		/// Shows the loaded interstitial; without one the player is told so, the result is Failed and
		/// another is requested.
		/// </summary>
		public void ShowInterstitialAd(Action<BritetoAds.AdResult, object> onAdvertisementComplete, object attachedData)
		{
			if (!interstitial.IsLoaded())
			{
				if (null != BritetoMessageDisplayCallback)
				{
					BritetoMessageDisplayCallback(BritetoAds.CreateNoAdvertMessage());
				}
				onAdvertisementComplete(BritetoAds.AdResult.Failed, attachedData);
				RequestInterstitial();
				return;
			}

			onInterstitialComplete = onAdvertisementComplete;
			interstitialData = attachedData;
			waitingScreen.SetActive(true);
			interstitial.Show();
		}
		#endregion

		#region Interstitial events
		protected virtual void OnInterstitialOpened(object sender, EventArgs args)
		{
			waitingScreen.SetActive(false);
		}

		protected virtual void OnInterstitialClosed(object sender, EventArgs args)
		{
			waitingScreen.SetActive(false);
			Action<BritetoAds.AdResult, object> onComplete = onInterstitialComplete;
			onInterstitialComplete = null;
			RequestInterstitial();
			if (null != onComplete)
			{
				onComplete(BritetoAds.AdResult.Finished, interstitialData);
			}
		}
		#endregion

		/// <summary>
		/// Loads a new interstitial (each is shown once).
		/// </summary>
		private void RequestInterstitial()
		{
			interstitial = new InterstitialAd(interstitialAdUnitId);
			interstitial.OnAdOpening += OnInterstitialOpened;
			interstitial.OnAdClosed += OnInterstitialClosed;
			if (null != inAppPurchaseHandler)
			{
				interstitial.SetInAppPurchaseHandler(inAppPurchaseHandler);
			}
			interstitial.LoadAd(new AdRequest.Builder().Build());
		}
	}
}
