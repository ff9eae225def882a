// Stand-in of the Google Mobile Ads (AdMob) Unity plugin: the handler of purchases made from an ad. The blank ads
// of this stand-in offer nothing to buy, so it is never called here.
namespace GoogleMobileAds.Api
{
	public interface IInAppPurchaseHandler
	{
		void OnInAppPurchaseFinished(IInAppPurchaseResult result);
	}
}
