// Stand-in of the GameAnalytics Unity SDK: GA_Error, which holds the error severity enum (the SDK's values).
namespace GameAnalyticsSDK
{
	public static class GA_Error
	{
		public enum GAErrorSeverity { Undefined = 0, Debug = 1, Info = 2, Warning = 3, Error = 4, Critical = 5 }
	}
}
