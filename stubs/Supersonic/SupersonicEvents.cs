// Stand-in of the Supersonic (ironSource) ad SDK: the events its rewarded videos raise. Supersonic.Agent's blank
// video raises opened, rewarded and closed, one after another, at once.
using System;

public static class SupersonicEvents
{
	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
	public static event Action onRewardedVideoAdClosedEvent;

	internal static void PlayBlankRewardedVideo()
	{
		onRewardedVideoAdOpenedEvent?.Invoke();
		onRewardedVideoAdRewardedEvent?.Invoke(new SupersonicPlacement());
		onRewardedVideoAdClosedEvent?.Invoke();
	}
}
