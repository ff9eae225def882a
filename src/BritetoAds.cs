using System;
using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Rewarded video adverts through the Supersonic SDK. ShowRewardedVideoAd shows the waiting screen
	/// and a video; when the video closes the callback gets Finished if the video rewarded the player,
	/// else Skipped, with the data attached to the request.
	/// </summary>
	public class BritetoAds : BritetoBehaviour
	{
		#region Types
		/// <summary>
		/// Outcome of an advert. Unsupported is for a platform without an ad network.
		/// </summary>
		public enum AdResult
		{
			Finished,
			Skipped,
			Failed,
			Unsupported
		}

		/// <summary>
		/// Shows a message to the player.
		/// </summary>
		public delegate void BritetoMessagingDisplay(BritetoMessage message);
		#endregion

		#region Fields
		public static BritetoAds Instance { get; private set; }

		/// <summary>
		/// Shown from the request until the advert opens.
		/// </summary>
		public GameObject waitingScreen;

		/// <summary>
		/// Tells the player when no advert can be shown.
		/// </summary>
		protected BritetoMessagingDisplay britetoMessageDisplayCallback;

		private Action<AdResult, object> onRewardedVideoComplete;
		private object rewardedVideoData;
		private bool rewardedVideoRewarded;
		#endregion

		#region Unity callbacks
		protected override void Awake()
		{
			base.Awake();
			Instance = this;
			SupersonicEvents.onRewardedVideoAdOpenedEvent += OnRewardedVideoAdOpened;
			SupersonicEvents.onRewardedVideoAdRewardedEvent += OnRewardedVideoAdRewarded;
			SupersonicEvents.onRewardedVideoAdClosedEvent += OnRewardedVideoAdClosed;
		}

		protected override void OnDestroy()
		{
			SupersonicEvents.onRewardedVideoAdOpenedEvent -= OnRewardedVideoAdOpened;
			SupersonicEvents.onRewardedVideoAdRewardedEvent -= OnRewardedVideoAdRewarded;
			SupersonicEvents.onRewardedVideoAdClosedEvent -= OnRewardedVideoAdClosed;
			base.OnDestroy();
		}
		#endregion

		#region Rewarded video
		/// <summary>
		/// Shows a rewarded video; onAdvertisementComplete gets the result and attachedData. With no
		/// video available the player is told so and the result is Failed.
		/// </summary>
		public virtual void ShowRewardedVideoAd(Action<AdResult, object> onAdvertisementComplete, object attachedData = null)
		{
			if (!Supersonic.Agent.isRewardedVideoAvailable())
			{
				if (null != britetoMessageDisplayCallback)
				{
					britetoMessageDisplayCallback(CreateNoAdvertMessage());
				}
				onAdvertisementComplete(AdResult.Failed, attachedData);
				return;
			}

			onRewardedVideoComplete = onAdvertisementComplete;
			rewardedVideoData = attachedData;
			rewardedVideoRewarded = false;
			waitingScreen.SetActive(true);
			Supersonic.Agent.showRewardedVideo();
		}

		protected virtual void OnRewardedVideoAdOpened()
		{
			waitingScreen.SetActive(false);
		}

		protected virtual void OnRewardedVideoAdClosed()
		{
			waitingScreen.SetActive(false);
			Action<AdResult, object> onComplete = onRewardedVideoComplete;
			onRewardedVideoComplete = null;
			if (null != onComplete)
			{
				onComplete(rewardedVideoRewarded ? AdResult.Finished : AdResult.Skipped, rewardedVideoData);
			}
		}

		protected virtual void OnRewardedVideoAdRewarded(SupersonicPlacement placement)
		{
			rewardedVideoRewarded = true;
		}
		#endregion

		/// <summary>
		/// The message shown when no advert can be loaded.
		/// </summary>
		public static BritetoMessage CreateNoAdvertMessage()
		{
			BritetoMessage message = new BritetoMessage();
			message.heading = HelperFunctions.Localise("ads_unavailable_title");
			message.body = HelperFunctions.Localise("ads_unavailable");
			return message;
		}
	}
}
