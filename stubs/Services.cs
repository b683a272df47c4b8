// Stand-ins for the outside services: the video ad service (UnityEngine.Advertisements), the Flurry and
// Google Analytics plug-ins, the banner and interstitial ads, and Play Games behind Unity's Social API.
// Each prints what the service would show or send.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	/// <summary>Ready once initialised; every video is watched to the end.</summary>
	public static class Advertisement
	{
		static bool initialized;
		public static void Initialize(string gameId, bool testMode) => initialized = true;
		public static bool IsReady() => initialized;

		public static void Show(string placementId, ShowOptions options)
		{
			Console.WriteLine("[ad] video");
			options.resultCallback(ShowResult.Finished);
		}
	}
}

namespace UnityEngine
{
	/// <summary>Play Games, signed in, behind Unity's Social API.</summary>
	public static class Social
	{
		public static void ShowAchievementsUI() => Console.WriteLine("[playgames] achievements");
		public static void ShowLeaderboardUI() => Console.WriteLine("[playgames] leaderboard");
	}
}

public static class FlurryAnalytics
{
	public static void LogEvent(string eventName) => Console.WriteLine("[event] " + eventName);
}

public static class GoogleAnalytics
{
	public static void LogScreen(string screenName) => Console.WriteLine("[event] " + screenName);
}

public class BannerView
{
	public void Show() => Console.WriteLine("[ad] banner shown");
	public void Hide() => Console.WriteLine("[ad] banner hidden");
}

/// <summary>Loaded as soon as one is requested; showing it uses it up.</summary>
public class InterstitialAd
{
	bool loaded;
	public void LoadAd() => loaded = true;
	public bool IsLoaded() => loaded;

	public void Show()
	{
		Console.WriteLine("[ad] interstitial");
		loaded = false;
	}
}
