// Stand-in of the GameAnalytics Unity SDK: GA_Progression, which holds the progression status enum (the SDK's values).
namespace GameAnalyticsSDK
{
	public static class GA_Progression
	{
		public enum GAProgressionStatus { Undefined = 0, Start = 1, Complete = 2, Fail = 3 }
	}
}
