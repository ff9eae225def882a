/*
 * Calls FlipperAnalytics directly and compares the newest recorded GameAnalytics event, which Last
 * returns. Each event is a category, a colon-joined event id and an optional float value.
 */
using System.Linq;
using Briteto;
using GameAnalyticsSDK;
using Xunit;
using Event = GameAnalyticsSDK.GameAnalytics.Event;

namespace Flipper.Tests
{
	/// <summary>Each FlipperAnalytics call reaches GameAnalytics as its comments say.</summary>
	public class FlipperAnalyticsTests
	{
		private static Event Last => GameAnalytics.Events.Last();

		[Fact]
		public void ProgressEventsSendTheirStatusAndTheScoreOnlyWhenGiven()
		{
			// The extension method turns 3 into "Level_03", zero-padded to two digits, as the
			// expected id shows.
			FlipperAnalytics.LogProgressEvent(FlipperAnalytics.ProgressionType.Start, "World_01", 3.ConvertToAnalyticsLevelName());
			// With no score given, the value is null.
			Assert.Equal(new Event("Progression", "Start:World_01:Level_03", null), Last);

			// A score of 0 is still sent, as 0f.
			FlipperAnalytics.LogProgressEvent(FlipperAnalytics.ProgressionType.Complete, "World_01", "Level_03", null, 0);
			Assert.Equal(new Event("Progression", "Complete:World_01:Level_03", 0f), Last);
		}

		[Fact]
		public void ResourceEventsSendTheFlowAndTheCurrencyAndItemTypeByName()
		{
			// The amount 5 becomes the value 5f. The id joins the flow, the currency Coins, the
			// item type and the item id.
			FlipperAnalytics.LogResourceEvent(FlipperAnalytics.ResourceFlowType.Source, 5, FlipperAnalytics.ResourceItemType.LevelComplete, "LevelCoins");
			Assert.Equal(new Event("Resource", "Source:Coins:LevelComplete:LevelCoins", 5f), Last);
		}

		[Fact]
		public void DesignBusinessAndErrorEventsPassTheirValuesOn()
		{
			FlipperAnalytics.LogEvent("CollectAllCoins:Success:World_01:Level_03", 3f);
			Assert.Equal(new Event("Design", "CollectAllCoins:Success:World_01:Level_03", 3f), Last);

			// A design event with no value carries null.
			FlipperAnalytics.LogEvent("OpenedPartyRoom");
			Assert.Equal(new Event("Design", "OpenedPartyRoom", null), Last);

			// The receipt and signature are not passed to the SDK.
			FlipperAnalytics.LogBusinessEvent("USD", 99, "Outfit", "Deluxe_01", "Shop", "receipt", "signature");
			Assert.Equal(new Event("Business", "USD:Outfit:Deluxe_01:Shop", 99f), Last);

			// The severity name opens the error id, followed by the message.
			FlipperAnalytics.LogErrorEvent(GA_Error.GAErrorSeverity.Warning, "Level file missing");
			Assert.Equal(new Event("Error", "Warning:Level file missing", null), Last);
		}
	}
}
