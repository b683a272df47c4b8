/*
 * Routes UI button callbacks to the singletons that own the game logic: sound toggles go to
 * SoundManager, answers, lifelines and in-game pop-ups to MainGameScript, the fastest-finger round
 * to FastestFingerScript, and intro-screen menus to IntroScript. Scene changes go through
 * AutoFade.LoadLevel using DocumentClass's fade time for both fade-out and fade-in. The lifeline
 * handlers read EventSystem.current.currentSelectedGameObject.name to tell which button fired, so
 * those buttons' GameObject names are part of the contract. The rate, achievement, leaderboard and
 * global-ranking handlers check ThirdParties.i.IsInternetAvailable, log the click to both
 * analytics calls when online, and show a toast otherwise.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Advertisements;

public class ButtonHandler : MonoBehaviour {

	/// <summary>
	/// Set in Awake to the most recently awakened instance, and other scripts reach the handler
	/// through it.
	/// </summary>
	public static ButtonHandler _btnHandler;
	string img_path;

	/// <summary>
	/// Debounce flag for the settings panel. A tap clears it and OnTweenComplete sets it again 0.5
	/// s later, so taps in that window are ignored.
	/// </summary>
	bool isTweenCompleted = true;
	public bool b_isMoreGamesOn;

	void Awake()
	{
		_btnHandler = this;
	}
	
	public void SoundOnOff()
	{
		SoundManager._obj.soundOnOff();
	}
	
	public void SpeakOnOff()
	{
		SoundManager._obj.speakOnOff();
	}

	public void OnPlayClicked()
	{
		ThirdParties.i.FlurryEvents("Play Clicked");
		ThirdParties.i.GA_LogScreen("Play Clicked");
		AutoFade.LoadLevel("FastestFingerFirst", DocumentClass._docClass.fadeTime, DocumentClass._docClass.fadeTime, Color.black);
	}
	
	public void OnQuitClicked()
	{
		// Quitting from the intro screen shows an interstitial only when full-screen ads are
		// enabled (flag equals 1) and one is loaded; otherwise the exit confirmation pop-up
		// appears instead.
		if(ThirdParties.i.isFullscreenAdActive == 1 && ThirdParties.i.b_isInterstitialLoaded)
		{
			ThirdParties.i.ShowInterstitial();
		}
		else
		{
			IntroScript._introScreen.ShowExitPopUp();
		}
	}

	public void OptionBtnClicked()
	{
		FastestFingerScript._fastestFingerScript.OptionPressed ();
	}

	public void AnswerBtnClicked()
	{
		MainGameScript._mainGameScript.AnswerClicked();
	}

	public void OnFFF_Clicked()
	{
		// After the fastest-finger round, a winner goes on to the main game. The video-ad screen
		// comes first only when the device is online, the ads-free flag is 1 and an ad is ready. A
		// loser returns to the intro screen.
		if(FastestFingerScript._fastestFingerScript.fff_Win)
		{
			if(ThirdParties.i.IsInternetAvailable() && ThirdParties.i.isAdsFreeOn == 1 &&  Advertisement.IsReady())
			{
				VideoAdsController.Instance.ShowVideoAdsScreen();
			}
			else
			{
				AutoFade.LoadLevel("MainGameScene", DocumentClass._docClass.fadeTime, DocumentClass._docClass.fadeTime, Color.black);
			}
		}
		else
		{
			GotoIntroScreen();
		}
	}
	
	public void MessegeBoxBtnClicked()
	{
		// The result message box hides the helper character first. After that, a right answer
		// advances to the next question and a wrong one ends the run at the intro screen.
		YoYoController._obj.HideYoyo();
		if(MainGameScript._mainGameScript.rightAnswer)
		{
			MainGameScript._mainGameScript.NextQuestion();
		}
		else
		{
			GotoIntroScreen();
		}
	}

	public void GotoIntroScreen()
	{
		AutoFade.LoadLevel("IntroScreen", DocumentClass._docClass.fadeTime, DocumentClass._docClass.fadeTime, Color.black);
	}
	
	public void OnLifeLineClicked()
	{
		// Ignored until the answer options are set, and while another lifeline is pending. The
		// tappable flag cleared below is restored by the BtnNo path in LifeLinePopClicked.
		if(!MainGameScript._mainGameScript.optionSet)
			return;
		if(DocumentClass._docClass.isLifeLineTappable == false)
			return;
		EtceteraAndroid.stop();
		DocumentClass._docClass.isLifeLineTappable = false;
		MainGameScript._mainGameScript.LifeLineBool = true;
		// The lifeline is identified by the clicked GameObject's name. Each of the four recognised
		// names is stored in LifeLineString for the confirmation pop-up to act on, and a name
		// outside those four opens no pop-up.
		string Btn_Name = EventSystem.current.currentSelectedGameObject.name;
		Debug.Log ("Btn Clicked = " + Btn_Name);
		if(Btn_Name == "AudiencePoll")
		{
			MainGameScript._mainGameScript.LifeLineString = Btn_Name;
			MainGameScript._mainGameScript.ShowLifeLinePopUp();
		}
		else if(Btn_Name == "DoubleDip")
		{
			MainGameScript._mainGameScript.LifeLineString = Btn_Name;
			MainGameScript._mainGameScript.ShowLifeLinePopUp();
		}
		else if(Btn_Name == "5050")
		{
			MainGameScript._mainGameScript.LifeLineString = Btn_Name;
			MainGameScript._mainGameScript.ShowLifeLinePopUp();
		}
		else if(Btn_Name == "FlipQuestion")
		{
			MainGameScript._mainGameScript.LifeLineString = Btn_Name;
			MainGameScript._mainGameScript.ShowLifeLinePopUp();
		}
	}

	public void LifeLinePopClicked()
	{
		// Read before the pop-up is hidden, because the selected object's name decides the
		// outcome: BtnYes applies the stored lifeline, and BtnNo undoes the three values set in
		// OnLifeLineClicked so another lifeline can be tapped.
		string Btn_Name = EventSystem.current.currentSelectedGameObject.name;
		MainGameScript._mainGameScript.HideLifeLinePopUp();
		if(Btn_Name == "BtnYes")
		{
			MainGameScript._mainGameScript.LifeLineTaken();
		}
		else if(Btn_Name == "BtnNo")
		{
			DocumentClass._docClass.isLifeLineTappable = true;
			MainGameScript._mainGameScript.LifeLineBool = false;
			MainGameScript._mainGameScript.LifeLineString = string.Empty;
		}
	}

	public void ClosePublicPoll()
	{
		MainGameScript._mainGameScript.HidePublicPollGraph();
	}

	public void OnNextClicked()
	{
		MainGameScript._mainGameScript.NextQuestion_Testing();
	}

	public void LockAnswerYes()
	{
		MainGameScript._mainGameScript.HideLockAnswerPopUp();
		MainGameScript._mainGameScript.CheckAnswer();
	}

	public void LockAnswerNo()
	{
		MainGameScript._mainGameScript.HideLockAnswerPopUp();
	}

	public void OnExitGameClicked()
	{
		MainGameScript._mainGameScript.ShowQuitGamePopUp();
	}

	public void QuitGameYes()
	{
		// Quitting mid-game cancels the pending option-set invoke and stops all sounds. It then
		// swaps the quit pop-up for the quit message and restarts the intro music.
		MainGameScript._mainGameScript.CancelSetOptionDadaInvoke();
		EtceteraAndroid.stop();
		SoundManager._obj.StopAllSounds();
		MainGameScript._mainGameScript.HideQuitGamePopUp();
		MainGameScript._mainGameScript.ShowQuitMessege();
		SoundManager._obj.PlayIntroMusic ();
	}

	public void QuitGameNo()
	{
		MainGameScript._mainGameScript.HideQuitGamePopUp();
	}

	public void ExitYes()
	{
		Application.Quit();
	}

	public void ExitNo()
	{
		IntroScript._introScreen.HideExitPopUp();
	}

	public void OnSettingsClicked()
	{
		// A second tap within 0.5 s returns here without toggling, so rapid taps cannot start
		// overlapping panel transitions.
		if(!isTweenCompleted) return;
		isTweenCompleted = false;
		Invoke("OnTweenComplete" , 0.5f);
		IntroScript._introScreen.OnSettingsClicked();
	}

	/// <summary>
	/// Performs the same toggle as OnSettingsClicked and shares its debounce flag.
	/// </summary>
	public void OnPatchClicked()
	{
		if(!isTweenCompleted) return;
		isTweenCompleted = false;
		Invoke("OnTweenComplete" , 0.5f);
		IntroScript._introScreen.OnSettingsClicked();
	}

	void OnTweenComplete()
	{
		isTweenCompleted = true;
	}

	public void OnRateUs()
	{
		if(ThirdParties.i.IsInternetAvailable())
		{
			ThirdParties.i.FlurryEvents("Rate Us Clicked");
			ThirdParties.i.GA_LogScreen("Rate Us Clicked");
			// Opens the app's store page through the market URI scheme, which is handled by a
			// store app on the device.
			Application.OpenURL("market://details?id=com.quizmaker.kbc");
		}
		else
		{
			EtceteraAndroid.showToast(DocumentClass.noCnnection, true);
		}
	}

	public void OnLevelOverShare()
	{
		ThirdParties.i.FlurryEvents("Level Over Social Share");
		ThirdParties.i.GA_LogScreen("Level Over Social Share");
		DocumentClass._docClass.OnShareProcessed();
	}


	public void OnIntroShare()
	{
		ThirdParties.i.FlurryEvents("Intro Screen Social Share");
		ThirdParties.i.GA_LogScreen("Intro Screen Social Share");
		Debug.Log("On Intro Share");
		IntroScript._introScreen.OnSettingsClicked();
		DocumentClass._docClass.OnShare();
	}

	public void OnMoreGames()
	{
		// Acts only once a more-games list has been loaded. The OnSettingsClicked call is subject
		// to the 0.5 s debounce, but the show/hide toggle below still runs even when that call
		// returns early.
		if(ThirdParties.i.moreGamesList.Count > 0)
		{
			OnSettingsClicked();
			Debug.Log("On More Games Clicked");
			if(IntroScript._introScreen.b_isMoreGamesOn == false)
			{
				ThirdParties.i.FlurryEvents("More Games Clicked");
				ThirdParties.i.GA_LogScreen("More Games Clicked");
				IntroScript._introScreen.ShowMoreGames();
			}
			else
			{
				IntroScript._introScreen.HideMoreGames();
			}
		}
		else
		{
			EtceteraAndroid.showToast("More Games List is not available!" , true);
		}
	}

	/// <summary>
	/// Toggles the more-games panel from IntroScript's flag alone, without the list check or the
	/// logging done in OnMoreGames.
	/// </summary>
	public void OnHideMoreGames()
	{
		if(IntroScript._introScreen.b_isMoreGamesOn == false)
		{
			IntroScript._introScreen.ShowMoreGames();
		}
		else
		{
			IntroScript._introScreen.HideMoreGames();
		}
	}

	public void OnAchievementClicked()
	{
		if(ThirdParties.i.IsInternetAvailable())
		{
			ThirdParties.i.FlurryEvents("Google Play Achievement Clicked");
			ThirdParties.i.GA_LogScreen("Google Play Achievement Clicked");
			ThirdParties.i.LoadAchievements();
		}
		else
		{
			EtceteraAndroid.showToast(DocumentClass.noCnnection, true);
		}
	}

	public void OnLeaderboardClicked()
	{

		if(ThirdParties.i.IsInternetAvailable())
		{
			ThirdParties.i.FlurryEvents("Google Play Leadeboard Clicked");
			ThirdParties.i.GA_LogScreen("Google Play Leaderboard Clicked");
			ThirdParties.i.LoadLeaderBoard();
		}
		else
		{
			EtceteraAndroid.showToast(DocumentClass.noCnnection, true);
		}
	}

	
	public void OnNameSubmitted()
	{
		RegisterUser._obj.ContinueGame();
	}

	public void OnNameEdit()
	{
		// While editNameState is true, the back key in DocumentClass.Update closes the edit screen
		// instead of acting on the intro screen.
		DocumentClass._docClass.editNameState = true;
		Debug.Log("In Edit Btn");
		RegisterUser._obj.ShowEditNameScreen();
	}

	public void OnGlobalRanking()
	{
		if(ThirdParties.i.IsInternetAvailable())
		{
			ThirdParties.i.FlurryEvents("Global Leaderboard Clicked");
			ThirdParties.i.GA_LogScreen("Global Leaderboard Clicked");
			LeaderboardData._obj.m_GetLeaderBoard();
		}
		else
		{
			EtceteraAndroid.showToast(DocumentClass.noCnnection, true);
		}
	}

	public void OnGlobalRankingBack()
	{
		Debug.Log("Ranking Back");
		LeaderboardData._obj.HideLeaderboard();
	}

	public void UpdateClicked()
	{
		ThirdParties.i.FlurryEvents("Update Clicked");
		ThirdParties.i.GA_LogScreen("Update Clicked");
		OnRateUs();
		// Opens the store through OnRateUs, which shows a toast instead when offline. Either way,
		// UpdateNow hides the update pop-up one second later.
		Invoke("UpdateNow" , 1.0f);
	}

	public void UpdateLaterClicked()
	{
		IntroScript._introScreen.HideUpdatePopUp();
	}

	public void UpdateNow()
	{
		IntroScript._introScreen.HideUpdatePopUp();
	}
}
