using System;
using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
    /// <summary>
    /// Overrides several base methods to add extended functionality to adverts.
    /// </summary>
    public class FlipperAdMobAds : BritetoAdMobAds
    {
        /// <summary>
        /// If this object is in the background.
        /// </summary>
        protected bool isInBackground = false;

        /// <summary>
        /// Called by the Android OS when paused. Helps us track background.
        /// </summary>
        /// <param name="pause">Paused passed by OS.</param>
        public void OnApplicationPause(bool pause)
        {
            // Records whether the app was sent to the background while an ad was shown, so audio
            // is left alone in that case.
            isInBackground = pause;
        }

        /// <summary>
        /// Called when the interstitial ad is opened.
        /// </summary>
        /// <param name="sender">AdMob interstitial object.</param>
        /// <param name="args">Parameters sent on open.</param>
        protected override void OnInterstitialOpened(object sender, EventArgs args)
        {
            // Do base behaviour.
            base.OnInterstitialOpened(sender, args);

            FlipperAudioManager audioManager = FlipperAudioManager.Instance;

            // Stop audio that would interfere while ad is playing.
            if (!isInBackground)
            {
                if (audioManager.playMusic)
                {
                    // saveResult false keeps the player's stored preference untouched while the ad
                    // pauses audio.
                    audioManager.ToggleMusic(saveResult: false);
                }

                if (audioManager.playSFX)
                {
                    audioManager.ToggleSFX(saveResult: false);
                }
            }

            // Fade to black so the user doesn't see transition.
            UI ui = UI.Instance;
            if (ui != null)
            {
                // Starts on the UI object, so the fade runs even though this component only
                // handles ad events.
                ui.StartCoroutine(ui.FadeInAndOut(true, String.Empty, 0f));
            }

        }

        /// <summary>
        /// Called when the interstitial ad is closed.
        /// </summary>
        /// <param name="sender">AdMob interstitial object.</param>
        /// <param name="args">Parameters sent on open.</param>
        protected override void OnInterstitialClosed(object sender, EventArgs args)
        {
            // Do base behaviour.
            base.OnInterstitialClosed(sender, args);

            if (!isInBackground)
            {
                // Re-initialise audio based on preference.
                FlipperAudioManager audioManager = FlipperAudioManager.Instance;
                // Restores from saved preferences rather than the live flags, which the open
                // handler turned off without saving.
                if (SaveGameManager.Active.Music)
                {
                    audioManager.ToggleMusic(saveResult: true);
                }

                if (SaveGameManager.Active.SFX)
                {
                    audioManager.ToggleSFX(saveResult: true);
                }
            }

        }
    }

    /// <summary>
    /// Google in-app purchase handler for in-app ad purchases.
    /// </summary>
    public class FlipperGoogleAdsInAppPurchaseHandler : BritetoGoogleAdsInAppPurchaseHandler
    {
        /// <summary>
        /// Processes completed in-app purchases.
        /// </summary>
        /// <param name="result">Result of the purchase.</param>
        public override void ProcessCompletedInAppPurchase(GoogleMobileAds.Api.IInAppPurchaseResult result)
        {
            // Cache any pending purchases.
            FlipperIAPManager.Instance.RetryPendingTransactions();

            // Do base behaviour.
            base.ProcessCompletedInAppPurchase(result);
        }
    }


    /// <summary>
    /// Overrides several base methods to add extended functionality to adverts.
    /// </summary>
    public class FlipperAds : BritetoAds
    {

        /// <summary>
        /// The amount (seconds) to wait before showing the first ad.
        /// </summary>
        public const int INITIAL_AD_COUNTDOWN_AMOUNT = 120;

        /// <summary>
        /// The amount (seconds) to wait before showing the ad after the first ad.
        /// </summary>
        public const int SUBSEQUENT_AD_COUNTDOWN_AMOUNT = 300;

        /// <summary>
        /// The spinning progress indicator when an advert is loading.
        /// </summary>
        public Image progressIndicator = null;

        /// <summary>
        /// The speed at which to rotate the progress indicator.
        /// </summary>
        public float progressRotationSpeed = 360f;

        /// <summary>
        /// If the player decided to not watch the ad.
        /// </summary>
        public bool AdSkipped { get; set; }

        /// <summary>
        /// If the player finished the current current level. Used
        /// to know if we can show the ad rather than directly after
        /// fail, which would make it frustrating.
        /// </summary>
        protected bool hasStartedLevel = false;

        /// <summary>
        /// The current countdown timer for the advert.
        /// </summary>
        protected float adCountdownTimer = 0f;

        /// <summary>
        /// Don't start showing ads until countdown is complete.
        /// </summary>
        protected bool showAd = false;

        /// <summary>
        /// Counts the number of times an interstitial ad has been shown.
        /// </summary>
        protected int interstitialAdsCounter = 0;

        /// <summary>
        /// Delegate for briteto admob ads. Used to communicate with admob.
        /// </summary>
        protected BritetoAdMobAds britetoAdMobAds = null;

        /// <summary>
        /// In-app purchase handler. Uses the interstitial ads id for in-app ads.
        /// </summary>
        protected FlipperGoogleAdsInAppPurchaseHandler googleAdsIAPHandler = null;

        /// <summary>
        /// Initialisation.
        /// </summary>
        protected override void Awake()
        {
            // Initialise values.
            base.Awake();
            // The first ad waits INITIAL_AD_COUNTDOWN_AMOUNT seconds, counted down only once
            // UpdateScript is registered.
            britetoMessageDisplayCallback = new BritetoMessagingDisplay(UI.Instance.ScreenMessages.AddOfflineMessages);
            this.hasStartedLevel = false;
            this.adCountdownTimer = INITIAL_AD_COUNTDOWN_AMOUNT;
        }

        /// <summary>
        /// Starting initialisation.
        /// </summary>
        protected void Start()
        {
            // Initialise admob ads.
            britetoAdMobAds = BritetoAdMobAds.Instance;
            if (britetoAdMobAds != null)
            {
                britetoAdMobAds.waitingScreen = this.waitingScreen;
                britetoAdMobAds.BritetoMessageDisplayCallback = new BritetoAdMobAds.BritetoMessagingDisplay(UI.Instance.ScreenMessages.AddOfflineMessages);
                SetGoogleAdsIAPListener();
            }
        }

        /// <summary>
        /// Sets the listeners for listening to google store in-app purchases.
        /// </summary>
        protected void SetGoogleAdsIAPListener()
        {
            // Create new listener and add to admob delegate.
            googleAdsIAPHandler = new FlipperGoogleAdsInAppPurchaseHandler();
            // Must run after britetoAdMobAds is found; Start only calls this when it is not null.
            britetoAdMobAds.SetInterstitialInAppPurchaseListener(googleAdsIAPHandler);
        }

        /// <summary>
        /// Shows a video if one is ready, otherwise gets one ready. Also specifies what to do when
        /// the advertisement is complete.
        /// </summary>
        /// <param name="onAdvertisementComplete">Method to call when advertisement is complete.</param>
        /// <param name="attachedData">Data sent with on complete passed method.</param>
        public override void ShowRewardedVideoAd(Action<AdResult, System.Object> onAdvertisementComplete, System.Object attachedData = null)
        {
            AdSkipped = false;

            // Don't count ad when starting new level.
            if (!hasStartedLevel)
            {
                hasStartedLevel = true;
                AdSkipped = true;
                BritetoBehaviourManager.AddUpdate(this);
                onAdvertisementComplete(AdResult.Finished, attachedData);
            }
            // Show interstitial every other time.
            else if (!showAd)
            {
                interstitialAdsCounter++;
                // While the countdown has not finished, odd calls show an interstitial and even
                // calls skip; e.g. calls 1 and 3 show, 2 and 4 skip. Without AdMob ads every call
                // skips.
                if (interstitialAdsCounter % 2 != 0 && britetoAdMobAds != null)
                {
                    britetoAdMobAds.ShowInterstitialAd(onAdvertisementComplete, attachedData);
                }
                else
                {
                    AdSkipped = true;
                    onAdvertisementComplete(AdResult.Finished, attachedData);
                }
            }
            else // Show rewarded video
            {
                // Rounds the counter up to odd so that the next interstitial-phase call, after the
                // increment, lands on even and skips.
                interstitialAdsCounter += (interstitialAdsCounter % 2 == 0) ? 1 : 0;
                base.ShowRewardedVideoAd(onAdvertisementComplete, attachedData);
            }
        }

        /// <summary>
        /// Actions for when a rewarded video ad opens.
        /// </summary>
        protected override void OnRewardedVideoAdOpened()
        {
            FlipperAudioManager audioManager = FlipperAudioManager.Instance;
            // Stop music because it may interfere with ad audio.
            if (audioManager.playMusic)
            {
                // saveResult false, so the paused state is not stored as the player's preference.
                audioManager.ToggleMusic(saveResult: false);
            }

            // Stop sfx because it may interfere with ad audio.
            if (audioManager.playSFX)
            {
                audioManager.ToggleSFX(saveResult: false);
            }
            // Do base.
            base.OnRewardedVideoAdOpened();
        }

        /// <summary>
        /// Actions for when a rewarded video ad closes.
        /// </summary>
        protected override void OnRewardedVideoAdClosed()
        {
            FlipperAudioManager audioManager = FlipperAudioManager.Instance;

            if (SaveGameManager.Active.Music)
            {
                // Passes the preference value, which is true here, as saveResult, so the restored
                // on state is saved.
                audioManager.ToggleMusic(SaveGameManager.Active.Music);
            }

            if (SaveGameManager.Active.SFX)
            {
                audioManager.ToggleSFX(SaveGameManager.Active.SFX);
            }

            base.OnRewardedVideoAdClosed();
        }

        /// <summary>
        /// Called once a rewarded video is watched 
        /// fully and the player gets their diamond.
        /// </summary>
        /// <param name="placement">The rewarded video placement.</param>
        protected override void OnRewardedVideoAdRewarded(SupersonicPlacement placement)
        {
            // Restart countdown.
            adCountdownTimer = FlipperAds.SUBSEQUENT_AD_COUNTDOWN_AMOUNT;
            showAd = false;
            base.OnRewardedVideoAdRewarded(placement);
        }

        /// <summary>
        /// Used to count down till the first or subsequent ads.
        /// </summary>
        public override void UpdateScript()
        {
            if (adCountdownTimer > 0f)
            {
                // Runs only after the first ShowRewardedVideoAd registers this component, so the
                // timer does not advance before then.
                adCountdownTimer -= Time.deltaTime;
            }
            else if (!showAd)
            {
                showAd = true;
            }
        }

    }
}
