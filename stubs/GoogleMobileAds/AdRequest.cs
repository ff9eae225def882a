// Stand-in of the Google Mobile Ads (AdMob) Unity plugin: an ad request, made with AdRequest.Builder. It carries
// nothing here.
namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}
}
