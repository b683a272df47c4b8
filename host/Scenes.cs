// The game's five scenes as the engine would load them: the objects, names and fields that the scripts
// look up, and each button wired to the method that it serves.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build is the method Program assigns to Engine.buildScene; each case creates the objects of one
/// scene afresh, and only Loading creates the singletons that call DontDestroyOnLoad.
/// </summary>
static class Scenes
{
	const string leaderboardLink = "http://www.quizdata.example/leaderboard/";

	/// <summary>
	/// A scene name outside these five builds nothing.
	/// </summary>
	public static void Build(string scene)
	{
		switch (scene)
		{
			case "Loading": Loading(); break;
			case "IntroScreen": IntroScreen(); break;
			case "FastestFingerFirst": FastestFingerFirst(); break;
			case "MainGameScene": MainGameScene(); break;
			case "GameWin": GameWin(); break;
		}
	}

	/// <summary>
	/// A non-null text adds a Text component, which is what look prints; an empty string still adds
	/// one so the text can be filled later. An inactive object and everything under it fail
	/// activeInHierarchy, so tap and type in Program cannot reach them until shown.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, string text = null, bool active = true)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.SetParent(parent.transform);
		if (text != null) g.AddComponent<Text>().text = text;
		g.SetActive(active);
		return g;
	}

	/// <summary>
	/// Program's tap takes the first active object with the given name that has a Button and
	/// invokes onClick, so the object's name is what a tap command must use.
	/// </summary>
	static GameObject Wire(GameObject g, Action click)
	{
		g.AddComponent<Button>().onClick.AddListener(click);
		return g;
	}

	static GameObject Btn(string name, Action click, GameObject parent = null, string text = null, bool active = true) =>
		Wire(Obj(name, parent, text, active), click);

	/// <summary>
	/// The popup starts inactive; its text child is added first and so is child 0, which
	/// MainGameScript writes messages into through GetChild(0), and the buttons follow in the order
	/// given.
	/// </summary>
	static GameObject Popup(string name, string text, params (string name, Action click)[] buttons)
	{
		var popup = Obj(name, active: false);
		Obj(name + "Text", popup, text);
		foreach (var b in buttons) Btn(b.name, b.click, popup);
		return popup;
	}

	static RectTransform Rect(GameObject g) => (RectTransform)g.transform;

	static void Loading()
	{
		Obj("LoadingText", text: "Loading...");
		Obj("DocumentClass").AddComponent<DocumentClass>();
		var sound = Obj("SoundManager").AddComponent<SoundManager>();
		sound.musicSource = sound.gameObject.AddComponent<AudioSource>();
		sound.effectSource = sound.gameObject.AddComponent<AudioSource>();
		// Every public AudioClip field gets a clip named after the field, for example introMusic
		// gets a clip named introMusic, so a new clip field on SoundManager needs no line here.
		foreach (var f in typeof(SoundManager).GetFields())
			if (f.FieldType == typeof(AudioClip)) f.SetValue(sound, new AudioClip(f.Name));
		Obj("ThirdParties").AddComponent<ThirdParties>();
		Obj("Database").AddComponent<DemoEasySQLiteStaticController>();
		Obj("Loading").AddComponent<LoadingScript>();
	}

	static void IntroScreen()
	{
		var bh = Obj("ButtonHandler").AddComponent<ButtonHandler>();
		var intro = Obj("Intro").AddComponent<IntroScript>();
		intro.introLogo = Obj("Logo");
		Btn("Play", bh.OnPlayClicked);
		Btn("Quit", bh.OnQuitClicked);
		Btn("Close", intro.CloseApp);
		// Settings' children get open positions 80 apart in the order they are added, because
		// childCount already counts the new button: Sound (0,80), Speak (0,160), Share (0,240),
		// RateUs (0,320), MoreGames (0,400); all five start inactive.
		var settings = intro.SettingsBtn = Btn("Settings", bh.OnSettingsClicked);
		intro.SoundBtn = SettingButton(settings, "Sound", bh.SoundOnOff, "");
		intro.SpeakText = SettingButton(settings, "Speak", bh.SpeakOnOff, "");
		SettingButton(settings, "Share", bh.OnIntroShare, "Share");
		SettingButton(settings, "RateUs", bh.OnRateUs, "Rate Us");
		SettingButton(settings, "MoreGames", bh.OnMoreGames, "More Games");
		intro._patchSet = Btn("Patch", bh.OnPatchClicked, active: false);
		Btn("Achievements", bh.OnAchievementClicked);
		Btn("PlayGamesLeaderboard", bh.OnLeaderboardClicked);
		Btn("GlobalRanking", bh.OnGlobalRanking);
		Btn("EditName", bh.OnNameEdit);

		intro.moreGames = Obj("MoreGamesPanel", text: "More Games");
		// Parked 650 below centre, which Program's Shown treats as off screen when Screen.height
		// is 650 or less.
		Rect(intro.moreGames).anchoredPosition = new Vector2(0, -650);
		Btn("HideMoreGames", bh.OnHideMoreGames, intro.moreGames);

		var nameScreen = intro.EnterNameScreen = Obj("EnterNameScreen", text: "Enter your name", active: false);
		var box = nameScreen.AddComponent<InputBox>();
		box.ipText = Obj("NameInput", nameScreen);
		var field = box.ipText.AddComponent<InputField>();
		// Program's type sets the field's text and then fires onEndEdit, which hands the field to
		// InputBox.onClickedInputBox.
		field.onEndEdit.AddListener(() => box.onClickedInputBox(field));
		box.continueButn = Btn("Continue", bh.OnNameSubmitted, nameScreen, "Continue", false);
		box.requiredText = Obj("Required", nameScreen, "At least three letters", false);

		intro.UpdatePopUp = Obj("UpdatePopUp");
		Btn("UpdateNow", bh.UpdateClicked, intro.UpdatePopUp);
		Btn("UpdateLater", bh.UpdateLaterClicked, intro.UpdatePopUp);
		Obj("UpdateText", intro.UpdatePopUp, "");

		intro.ExitPopUp = Obj("ExitPopUp", text: "Do you want to exit?");
		Btn("ExitYes", bh.ExitYes, intro.ExitPopUp);
		Btn("ExitNo", bh.ExitNo, intro.ExitPopUp);

		var adsFree = Obj("AdsFreeConfirm", text: "Watch a video to play without ads?");
		// Zero scale makes Shown report the confirm and its buttons as off screen for look, yet
		// they stay active and tap can still reach them.
		adsFree.transform.localScale = new Vector3(0, 0, 0);
		intro.adsFreeConfirm = Rect(adsFree);
		Btn("WatchVideo", intro.ShowVideoAds, adsFree);
		Btn("Cancel", intro.HideAdsFree, adsFree);

		// Passing the name screen makes RegisterUser.ShowEditNameScreen open the same object as
		// IntroScript's EnterNameScreen.
		Leaderboard(bh, nameScreen);
		YoYo();
	}

	static GameObject SettingButton(GameObject settings, string name, Action click, string text)
	{
		var button = Btn(name, click, settings, text, false);
		button.AddComponent<SettingBtnAnimation>().openPosition = new Vector2(0, 80 * settings.transform.childCount);
		return button;
	}

	/// <summary>The global leaderboard's panel, parked above the screen, and the player's registration.</summary>
	static void Leaderboard(ButtonHandler bh, GameObject nameScreen = null)
	{
		var panel = Obj("Leaderboard");
		// Parked 650 above centre, the mirror of MoreGamesPanel.
		Rect(panel).anchoredPosition = new Vector2(0, 650);
		var grid = Obj("Grid", panel);
		var data = grid.AddComponent<LeaderboardData>();
		data.LeaderBoardScreen = panel;
		data._parentLeaderboardData = grid;
		data.link_update_score = leaderboardLink + "update_score";
		data.link_get_leaderboard = leaderboardLink + "get_leaderboard";
		data.m_strip = Obj("Strip");
		// The strip is taken out of Engine.roots as soon as it exists and stays reachable only
		// through m_strip; its Background and three empty column texts are then added under it.
		Engine.roots.Remove(data.m_strip);
		Obj("Background", data.m_strip);
		foreach (var column in new[] { "Rank", "Name", "Score" }) Obj(column, data.m_strip, "");
		data.youRank = Obj("YouRank", panel);
		foreach (var column in new[] { "MyRank", "MyName", "MyScore" }) Obj(column, data.youRank, "");
		Btn("RankingBack", bh.OnGlobalRankingBack, panel);
		// MainGameScene passes no name screen, so there this RegisterUser's EnterNameScreen is
		// null.
		var register = Obj("RegisterUser").AddComponent<RegisterUser>();
		register.link_register = leaderboardLink + "register";
		register.EnterNameScreen = nameScreen;
	}

	static void YoYo()
	{
		var rope = Obj("Rope");
		var yoyo = Obj("YoYo", rope);
		yoyo.AddComponent<Image>();
		var controller = yoyo.AddComponent<YoYoController>();
		controller.rope = rope;
		controller.finalY = 3;
		// The yo-yo object itself becomes the button, tapped by the name YoYo.
		Wire(yoyo, controller.YoyoClicked);
	}

	/// <summary>
	/// Four buttons named A to D, each holding its text child OptionA to OptionD at index 0.
	/// MainGameScript writes option text through GetChild(i).GetChild(0) and takes the tapped
	/// button's name as the chosen letter to compare with ANS, so the names must stay these single
	/// letters in this order.
	/// </summary>
	static GameObject Options(Action click)
	{
		var options = Obj("Options");
		foreach (var letter in new[] { "A", "B", "C", "D" }) Obj("Option" + letter, Btn(letter, click, options), "");
		return options;
	}

	static void FastestFingerFirst()
	{
		var bh = Obj("ButtonHandler").AddComponent<ButtonHandler>();
		var fff = Obj("FastestFinger").AddComponent<FastestFingerScript>();
		fff.FFF_Question = Obj("Question", text: "");
		fff.optionContainer = Options(bh.OptionBtnClicked);
		fff.countDownTimer = Obj("Timer", text: "20.00");
		fff.fff_won_image = Obj("Result");
		fff.winText = Obj("winText", fff.fff_won_image, "");
		Obj("PlayGame", Btn("nextBtn", bh.OnFFF_Clicked, fff.fff_won_image), "");
		Btn("TestMode", fff.SetTestMode);
		var video = Obj("VideoAds").AddComponent<VideoAdsController>();
		video.videoPopUp = Popup("VideoOffer", "Watch a video before the game?", ("Watch", video.WatchVideo));
	}

	static void MainGameScene()
	{
		var bh = Obj("ButtonHandler").AddComponent<ButtonHandler>();
		var game = Obj("MainGame").AddComponent<MainGameScript>();
		game.prizeText = Obj("Prize", text: "");
		game.questionText = Obj("Question", text: "");
		game.optionContainer = Options(bh.AnswerBtnClicked);
		// The lifeline buttons carry the LifeLineString values as names, which LifeLineTaken looks
		// up with GameObject.Find to disable a used lifeline.
		foreach (var lifeLine in new[] { "5050", "AudiencePoll", "DoubleDip", "FlipQuestion" }) Btn(lifeLine, bh.OnLifeLineClicked);
		Btn("Next", bh.OnNextClicked);
		Btn("QuitGame", bh.OnExitGameClicked);
		game.lockPopUp = Popup("LockPopUp", "", ("LockYes", bh.LockAnswerYes), ("LockNo", bh.LockAnswerNo));
		// Yes and No share one handler; tap sets currentSelectedGameObject to the tapped button
		// first, so only that object's name tells BtnYes from BtnNo.
		game.lifeLinePopUp = Popup("LifeLinePopUp", "", ("BtnYes", bh.LifeLinePopClicked), ("BtnNo", bh.LifeLinePopClicked));
		game.quitPopUp = Popup("QuitGamePopUp", "Do you want to quit the game?", ("QuitYes", bh.QuitGameYes), ("QuitNo", bh.QuitGameNo));
		game.messageBox = Popup("MessageBox", "", ("MessageBtn", bh.MessegeBoxBtnClicked));
		game.pollGraph = Obj("PollGraph", active: false);
		// PollA to PollD become children 0 to 3 in option order, matching LifeLineTaken's GetChild
		// by option index; ClosePoll follows as child 4.
		foreach (var letter in new[] { "A", "B", "C", "D" }) Obj("Poll" + letter, game.pollGraph, "");
		Btn("ClosePoll", bh.ClosePublicPoll, game.pollGraph);

		var rate = Obj("RateMyApp");
		// Scaled to zero like AdsFreeConfirm: active, so its buttons can be tapped, yet off screen
		// for look.
		rate.transform.localScale = new Vector3(0, 0, 0);
		var rateMyApp = rate.AddComponent<RateMyApp>();
		rateMyApp._messageText = Obj("RateText", rate, "Please rate us!").GetComponent<Text>();
		Btn("RateNow", rateMyApp.RateNow, rate);
		Btn("RemindLater", rateMyApp.RemindLater, rate);

		Leaderboard(bh);
		YoYo();
	}

	static void GameWin()
	{
		var bh = Obj("ButtonHandler").AddComponent<ButtonHandler>();
		Obj("GameWin", text: "Congratulations! You won 1,00,00,000").AddComponent<GameWinScript>();
		Obj("Fireworks").AddComponent<FireworksScript>();
		Obj("FireworksBurst").AddComponent<DestroyObj>().timer = 3;
		Btn("Home", bh.GotoIntroScreen).AddComponent<ButtonWiggle>();
		Btn("Share", bh.OnLevelOverShare);
		YoYo();
	}
}
