// Stand-in for the Vungle ads SDK, which needs a phone and its ad servers: a test ad is ready
// while adReady says so, and playing it ends at once as a completed view.
using System;
using System.Collections.Generic;

public class Vungle {
	public static bool adReady = true;
	public static Action onAdStartedEvent = delegate {};
	public static Action<AdFinishedEventArgs> onAdFinishedEvent = delegate {};
	public static Action<bool> adPlayableEvent = delegate {};

	public static void init(string androidAppId, string iosAppId, string windowsAppId){}
	public static bool isAdvertAvailable(){ return adReady; }
	public static void playAdWithOptions(Dictionary<string, object> options){
		onAdStartedEvent();
		onAdFinishedEvent(new AdFinishedEventArgs { IsCompletedView = true });
	}
}

public class AdFinishedEventArgs {
	public bool IsCompletedView;
}
