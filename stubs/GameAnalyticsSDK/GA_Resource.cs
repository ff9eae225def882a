// Stand-in of the GameAnalytics Unity SDK: GA_Resource, which holds the resource flow enum (the SDK's values).
namespace GameAnalyticsSDK
{
	public static class GA_Resource
	{
		public enum GAResourceFlowType { Undefined = 0, Source = 1, Sink = 2 }
	}
}
