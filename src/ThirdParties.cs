/*
 * Start requests an interstitial and, when DocumentClass reports internet, runs FetchSettings, a
 * coroutine that reads the settings JSON into the public fields and then downloads each listed
 * game's image one after another. Other scripts read these fields through the static i, so until
 * the fetch finishes they hold their defaults: flags 0, empty texts and empty game lists. The ad,
 * analytics and Play Games methods pass straight through to their services with no checks of their
 * own.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Persistent singleton in front of the outside services: analytics, the banner and interstitial
/// ads, Play Games, and the settings and game list that the game's server hands out.
/// </summary>
public class ThirdParties : MonoBehaviour
{
	public static ThirdParties i;

	public string settingsLink = "http://www.quizdata.example/0mobile/dynamic/settings.json";
	/// <summary>
	/// Compared with the server's version: for example a server version of 1.1 against 1.0 sets
	/// b_isNewVersionAvailable.
	/// </summary>
	public float gameVersion = 1.0f;

	// Set from the server's settings file; a flag is on when it is 1.
	public int isFullscreenAdActive;
	public int isAdsFreeOn;
	public int isBannerActiveOutgame;
	public int isRateUsActive;
	public int YoYoActive;
	public string RateUsText = string.Empty;
	public string updateText = string.Empty;
	public bool b_isNewVersionAvailable;

	public bool b_isRateMyAppOn;
	public bool b_isRatePopupShown;
	public bool b_isUpdatePupup;

	public class GameItem
	{
		public string game_Link;
		public Texture image;
	}
	public List<GameItem> moreGamesList = new List<GameItem>();
	public List<GameItem> yoyoGamesList = new List<GameItem>();
	public int showYoyoCounter;

	private BannerView banner = new BannerView();
	private InterstitialAd interstitial = new InterstitialAd();

	public bool b_isInterstitialLoaded
	{
		get { return interstitial.IsLoaded(); }
	}

	void Awake()
	{
		i = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		RequestInterstitial();
		// Without internet at start the settings are not fetched at all for this launch, and the
		// fields keep their defaults.
		if(IsInternetAvailable())
			StartCoroutine(FetchSettings());
	}

	IEnumerator FetchSettings()
	{
		WWW _www = new WWW(settingsLink);
		yield return _www;
		if(_www.error != null)
		{
			Debug.Log("Settings Error : " + _www.error);
			yield break;
		}
		var jd = JSON.Parse(_www.text);
		isFullscreenAdActive = jd["isFullscreenAdActive"].AsInt;
		isAdsFreeOn = jd["isAdsFreeOn"].AsInt;
		isBannerActiveOutgame = jd["isBannerActiveOutgame"].AsInt;
		isRateUsActive = jd["isRateUsActive"].AsInt;
		YoYoActive = jd["YoYoActive"].AsInt;
		RateUsText = jd["RateUsText"].Value;
		updateText = jd["updateText"].Value;
		b_isNewVersionAvailable = jd["version"].AsFloat > gameVersion;
		// Each image is awaited before the next request, and a game joins both lists only after
		// its image arrives, so the lists grow while the coroutine runs.
		for(int n = 0; n < jd["games"].Count; n++)
		{
			GameItem item = new GameItem();
			item.game_Link = jd["games"][n]["link"].Value;
			WWW _image = new WWW(jd["games"][n]["image"].Value);
			yield return _image;
			item.image = _image.texture;
			moreGamesList.Add(item);
			yoyoGamesList.Add(item);
		}
		// The YoYo shows the games in turn, one a launch.
		if(yoyoGamesList.Count > 0)
		{
			// With three games and a stored YoYoCounter of 7, showYoyoCounter is 7 % 3 = 1 and 2
			// is stored, so the next launch shows game 2 and the one after that game 0.
			showYoyoCounter = PlayerPrefs.GetInt("YoYoCounter") % yoyoGamesList.Count;
			PlayerPrefs.SetInt("YoYoCounter", showYoyoCounter + 1);
		}
	}

	public bool IsInternetAvailable()
	{
		return DocumentClass._docClass.IsInternetAvailable();
	}

	public void FlurryEvents(string eventName)
	{
		FlurryAnalytics.LogEvent(eventName);
	}

	public void GA_LogScreen(string screenName)
	{
		GoogleAnalytics.LogScreen(screenName);
	}

	public void ShowBanner()
	{
		banner.Show();
	}

	public void HideBanner()
	{
		banner.Hide();
	}

	public void RequestInterstitial()
	{
		interstitial.LoadAd();
	}

	public void ShowInterstitial()
	{
		interstitial.Show();
	}

	public void LoadAchievements()
	{
		Social.ShowAchievementsUI();
	}

	public void LoadLeaderBoard()
	{
		Social.ShowLeaderboardUI();
	}
}
