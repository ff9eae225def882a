using GameAnalyticsSDK;

namespace Briteto
{
    /// <summary>
    /// Flipper analytics.
    /// </summary>
    public static class FlipperAnalytics
    {
        public enum ProgressionType : int
        {
            /// <summary>
            /// Numeric values are cast straight to GameAnalytics enums below, so they must match
            /// that SDK's values.
            /// </summary>
            Start = 1,
            Complete = 2,
            Fail = 3
        }

        public enum ResourceFlowType : int
        {
            /// <summary>
            /// Cast directly to GAResourceFlowType, so these numbers must match the SDK's Source
            /// and Sink values.
            /// </summary>
            Source = 1,
            Sink = 2
        }

        public enum ResourceItemType : int
        {
            CustomisationItem = 0,
            LevelComplete = 1
        }

        public enum ResourceCurrency : int
        {
            Coins = 0
        }

    	/// <summary>
    	/// Logs the resource event. Resource events track the in-game economy. The resource item type is the sum of
        /// item type and the id of the node in your economy where you want to track this event - you can of course use
        /// this for tracking any resource of your choosing.
    	/// </summary>
    	/// <param name="resourceType">A new resource event.</param>
    	/// <param name="amount">A Rrource event amount</param>
        /// <param name="itemType">A Custom character item type.</param>
        /// <param name="itemId">A Custom character item id.</param>
        /// <param name="currency">A Resource event currency.</param>
        public static void LogResourceEvent(ResourceFlowType resourceType, int amount, ResourceItemType itemType, string itemId, ResourceCurrency currency = ResourceCurrency.Coins)
        {
            // The currency and item type are sent by their enum names, so renaming a member
            // changes the reported strings.
            GameAnalytics.NewResourceEvent((GameAnalyticsSDK.GA_Resource.GAResourceFlowType)resourceType, currency.ToString(), amount, itemType.ToString(), itemId);
        }

    	/// <summary>
    	/// Track when you make transactions in the game. Send one Business event for every Real-money transaction
        /// in the game if possible - you can also use business events to track commerce that is soft-currency driven.
        /// Business events also support receipt validation - see the Receipt Validation guide for more information.
    	/// </summary>
    	/// <param name="currency">A Event currency.</param>
    	/// <param name="amount">A Event amount.</param>
    	/// <param name="itemType">A Event item type.</param>
    	/// <param name="itemId">A Event ud.</param>
    	/// <param name="cartType">A Cart type.</param>
        /// <param name="receipt">Receipt.</param>
        /// <param name="signature">Signature.</param>
        public static void LogBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType, string receipt = "", string signature = "")
        {
            // The receipt and signature are accepted but not passed to the SDK.
            GameAnalytics.NewBusinessEvent(currency, amount, itemType, itemId, cartType);
        }

    	/// <summary>
    	/// Log when a player makes progress in the game. Progress events allow you to track a variety of player-driven
        /// progress such as quests completed and levels finished.
    	/// </summary>
    	/// <param name="progressionStatus">A Event progression status.</param>
        /// <param name="progressionData01">1Data.</param>
        /// <param name="progressionData02">2Data.</param>
        /// <param name="progressionData03">3Data.</param>
        /// <param name="score">Score.</param>
        public static void LogProgressEvent(ProgressionType progressionStatus, string progressionData01, string progressionData02 = null, string progressionData03 = null, int? score = null)
        {
            GA_Progression.GAProgressionStatus p = (GA_Progression.GAProgressionStatus)progressionStatus;

            // The score overload is used only when a score is given, so a null score is never sent
            // as zero.
            if (score != null)
            {
                GameAnalytics.NewProgressionEvent(p, progressionData01, progressionData02, progressionData03, (int)score);
            }
            else
            {
                GameAnalytics.NewProgressionEvent(p, progressionData01, progressionData02, progressionData03);
            }
        }

    	/// <summary>
    	/// Log events or custom values in order to find certain patterns in the aggregated data.
    	/// </summary>
    	/// <param name="eventName">Event name.</param>
        public static void LogEvent(string eventName)
        {
            GameAnalytics.NewDesignEvent(eventName);
        }

    	/// <summary>
    	/// Log events or custom values in order to find certain patterns in the aggregated data.
    	/// </summary>
    	/// <param name="eventName">Event name.</param>
        /// <param name="eventValue">Event value.</param>
    	public static void LogEvent(string eventName, float eventValue)
        {
            GameAnalytics.NewDesignEvent(eventName, eventValue);
        }

    	/// <summary>
    	/// Log when an error occurs in your game. This way you can inspect what went wrong (and where).
    	/// Error events are very useful for pinpointing the events that lead up to and caused errors in your game
        /// and are otherwise impossible to find. Please use them for graceful error handling tracking.
    	/// </summary>
        /// <param name="severity">A risk or chance of loss or harm, event severity.</param>
    	/// <param name="message">Event message.</param>
    	public static void LogErrorEvent(GA_Error.GAErrorSeverity severity, string message)
        {
            GameAnalytics.NewErrorEvent(severity, message);
        }

        /// <summary>
        /// Gets the analytics string for the level name.
        /// Number is just a nicer looking string.
        /// </summary>
        /// <param name="levelIndex">Integer of level number.</param>
        /// <returns>String with formatted string.</returns>
        public static string ConvertToAnalyticsLevelName(this int levelIndex)
        {
            // Pads to at least two digits, e.g. 3 gives "Level_03" and 12 gives "Level_12"; larger
            // numbers are not cut.
            return "Level_" + levelIndex.ToString("00");
        }
    }
}
