// Stand-in of the Google Mobile Ads (AdMob) Unity plugin: the in-app purchase result its purchase callback
// passes. The game names the type only; no member is used.
namespace GoogleMobileAds.Api
{
	public interface IInAppPurchaseResult { }
}
