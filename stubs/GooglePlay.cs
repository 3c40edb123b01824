// Stand-in for the Google Play sign-in plug-in, which needs a phone and a Google account:
// no Play service answers here, so each connection fails.
using System;

public class GooglePlayConnection {
	public static Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate {};
	public void Connect(){ ActionConnectionResultReceived(new GooglePlayConnectionResult { code = "SERVICE_MISSING" }); }
}

public class GooglePlayConnectionResult {
	public bool IsSuccess;
	public string code;
}

namespace SA.Common.Pattern {
	public static class Singleton<T> where T : new() {
		public static readonly T Instance = new T();
	}
}
