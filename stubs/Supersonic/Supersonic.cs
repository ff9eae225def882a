// Stand-in of the Supersonic (ironSource) ad SDK: its agent, Supersonic.Agent. There is no ad network here: a
// rewarded video is always available, and showing one plays a blank ad that opens, rewards and closes at once,
// raising SupersonicEvents in that order.
public class Supersonic
{
	/// <summary>The SDK's agent.</summary>
	public static Supersonic Agent { get; } = new Supersonic();

	public bool isRewardedVideoAvailable()
	{
		return true;
	}

	public void showRewardedVideo()
	{
		SupersonicEvents.PlayBlankRewardedVideo();
	}
}
