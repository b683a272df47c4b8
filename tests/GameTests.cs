using Xunit;
using static Game;

public class LoadingAndQuestionTests
{
	[Fact]
	public void FirstStartReachesTheIntroWithItsDefaultsSaved()
	{
		using var game = new Game();
		// The two looks, 0.2 s apart, fall on either side of the end of loading: at 1.9 s of game
		// time the loading scene shows, and at 2.1 s the intro shows.
		var looks = Looks(game.Run("wait 1.9", "look", "wait 0.2", "look"));
		Assert.StartsWith("Loading", looks[0]);
		Assert.StartsWith("IntroScreen", looks[1]);
		Assert.Equal(1, game.Prefs().GetProperty("IntroMusic").GetInt32());
		Assert.Equal("0", game.Prefs().GetProperty("TotalPrize").GetString());
	}

	/// <summary>
	/// Builds a one-row question set whose options are a to d and whose answer is the given string;
	/// the tests serve it as a server file.
	/// </summary>
	static string Set(string question, string answer) =>
		$"[{{\"Q\":\"{question}\",\"A\":\"a\",\"B\":\"b\",\"C\":\"c\",\"D\":\"d\",\"ANS\":\"{answer}\"}}]";

	[Fact]
	public void NewerSetsAreDownloadedAndPlayedAndOfflineOrOnAFailedDownloadTheBundledOnesPlay()
	{
		// Fifteen version entries, 2 at indexes 2 and 14 and 1 everywhere else; the asserts expect
		// q3 and fff to be fetched from the server and q5, still at version 1, not to be.
		var versions = "{\"VERSION_CONTROL\":[" + string.Join(",", Enumerable.Range(0, 15).Select(i => i == 2 || i == 14 ? "[2]" : "[1]")) + "]}";
		using var game = new Game(new()
		{
			["versioncontrol.json"] = versions,
			["q3.json"] = Set("Downloaded set three", "A"),
			["q5.json"] = Set("Set five of the same version", "A"),
			["fff.json"] = Set("Downloaded ordering question", "ABCD"),
		});
		var looks = Looks(game.Run("wait 3", "tap Play", "wait 2", "look"));
		Assert.Contains("Question: Q. Downloaded ordering question", looks[0]);
		Assert.Equal(versions, File.ReadAllText(Path.Combine(game.Data, "versioncontrol.json")));
		Assert.Contains("Downloaded set three", File.ReadAllText(Path.Combine(game.Data, "q3.json")));
		Assert.DoesNotContain("same version", File.ReadAllText(Path.Combine(game.Data, "q5.json")));

		// A fresh data folder with the network off falls back to the bundled sets, and q3.json is
		// still written, from the bundled copy.
		var offline = Directory.CreateTempSubdirectory("quiz-data").FullName;
		looks = Looks(game.RunIn(offline, "net off", "wait 3", "tap Play", "wait 2", "look"));
		Assert.Contains("Question: Q. " + Bundled("fff", 0, "Q"), looks[0]);
		Assert.DoesNotContain("Downloaded", File.ReadAllText(Path.Combine(offline, "q3.json")));

		// The server lists newer versions but holds none of their files, so every download fails;
		// the bundled sets play, and the server's version list is not stored.
		using var failing = new Game(new() { ["versioncontrol.json"] = versions });
		looks = Looks(failing.Run("wait 3", "tap Play", "wait 2", "look"));
		Assert.Contains("Question: Q. " + Bundled("fff", 0, "Q"), looks[0]);
		Assert.Contains(Bundled("q3", 0, "Q"), File.ReadAllText(Path.Combine(failing.Data, "q3.json")));
		Assert.NotEqual(versions, File.ReadAllText(Path.Combine(failing.Data, "versioncontrol.json")));
	}
}

public class FastestFingerTests
{
	/// <summary>
	/// Commands that take a fresh start to the fastest-finger round.
	/// </summary>
	public static readonly string[] ToRound = ["wait 3", "tap Play", "wait 14"];
	/// <summary>
	/// Turns an answer string into taps in its order: "DCBA" gives tap D, tap C, tap B, tap A.
	/// </summary>
	public static string[] Taps(string order) => order.Select(letter => "tap " + letter).ToArray();

	[Fact]
	public void TheRightOrderWinsAndGoesOnThroughTheVideoOffer()
	{
		using var game = new Game();
		// Row 0 of the bundled fff set gives the right order; Watch takes the video offer, and the
		// ad stub always reports the video as finished.
		var output = game.Run([.. ToRound, .. Taps(Bundled("fff")), "tap nextBtn", "look", "tap Watch", "wait 1.5", "look"]);
		var looks = Looks(output);
		Assert.Contains("PlayGame: Play Game", looks[0]);
		Assert.Contains("VideoOfferText", looks[0]);
		Assert.Contains("[ad] video", output);
		Assert.StartsWith("MainGameScene", looks[1]);
	}

	[Fact]
	public void AWrongOrderOrTheClockLosesButTestModeStopsTheClock()
	{
		using var game = new Game();
		// ABCD must differ from the bundled order for this round to be lost.
		var looks = Looks(game.Run([.. ToRound, .. Taps("ABCD"), "look", "tap nextBtn", "wait 1.5", "look"]));
		Assert.Contains("PlayGame: Play Again", looks[0]);
		Assert.StartsWith("IntroScreen", looks[1]);

		// With no taps, 21 more seconds run the round's clock down to 00.00 and the round is lost.
		looks = Looks(game.Run([.. ToRound, "wait 21", "look"]));
		Assert.Contains("Timer: 00.00", looks[0]);
		Assert.Contains("PlayGame: Play Again", looks[0]);

		// After TestMode is tapped, the same wait does not lose the round.
		looks = Looks(game.Run([.. ToRound, "tap TestMode", "wait 21", "look"]));
		Assert.DoesNotContain("Play Again", looks[0]);
	}
}

public class MainGameTests
{
	/// <summary>Wins the fastest-finger round of a data folder's first, second... game and goes on.</summary>
	public static string[] ToMainGame(int game = 0) =>
		[.. FastestFingerTests.ToRound, .. FastestFingerTests.Taps(Bundled("fff", game)), "tap nextBtn", "tap Watch", "wait 1"];

	/// <summary>
	/// Answer waits 5 s, taps the letter and confirms with LockYes; Right answers with the bundled
	/// row-0 answer for that level and then dismisses the message box.
	/// </summary>
	static string[] Answer(string letter) => ["wait 5", "tap " + letter, "tap LockYes"];
	static string[] Right(int level) => [.. Answer(Bundled("q" + level)), "tap MessageBtn"];
	/// <summary>
	/// Gives the first of A to D that is not the bundled answer: an answer of B gives A, and an
	/// answer of A gives B.
	/// </summary>
	static string Wrong(int level, int row = 0) => "ABCD".First(c => c.ToString() != Bundled("q" + level, row)).ToString();
	static string TotalPrize(Game game) => game.Prefs().GetProperty("TotalPrize").GetString();

	[Fact]
	public void AWrongAnswerAfterTheFirstSafeLevelTakesItsPrizeHome()
	{
		using var game = new Game();
		// Six right answers and then a wrong one at level 7; the asserts expect level 6's prize,
		// 20,000, to be kept and saved.
		var looks = Looks(game.Run([.. ToMainGame(), .. Enumerable.Range(1, 6).SelectMany(Right), .. Answer(Wrong(7)), "look", "tap MessageBtn", "wait 1.5", "look"]));
		Assert.Contains("MessageBoxText: Wrong answer! The right answer was " + Bundled("q7") + ". You take home 20,000", looks[0]);
		Assert.StartsWith("IntroScreen", looks[1]);
		Assert.Equal("20000", TotalPrize(game));
	}

	[Fact]
	public void EachLifelineActsOnce()
	{
		using var game = new Game();
		// Each lifeline is used once: 50:50; the audience poll, closed with the back key; flip
		// question, which brings in row 1 of bundled q1; and double dip, where a wrong first try
		// on row 1 is followed by the right answer.
		var looks = Looks(game.Run([.. ToMainGame(), "wait 5",
			"tap 5050", "tap BtnYes", "look",
			"tap AudiencePoll", "tap BtnYes", "look", "key escape",
			"tap FlipQuestion", "tap BtnYes", "wait 5", "look",
			"tap DoubleDip", "tap BtnYes", .. Answer(Wrong(1, 1)), .. Answer(Bundled("q1", 1)), "look",
			"tap 5050", "look"]));
		// After 50:50 only two Option lines remain, and one of them is the right answer.
		var options = looks[0].Split('\n').Where(line => line.StartsWith("Option")).ToList();
		Assert.Equal(2, options.Count);
		Assert.Contains(options, line => line.StartsWith("Option" + Bundled("q1")));

		// The letter is read at index 4, just after "Poll", and the share comes from the third
		// space-separated word with its % trimmed.
		var shares = looks[1].Split('\n').Where(line => line.StartsWith("Poll")).ToDictionary(line => line[4].ToString(), line => int.Parse(line.Split(' ')[2].TrimEnd('%')));
		// The shares add up to 100, and the right answer has the largest share, ties allowed.
		Assert.Equal(100, shares.Values.Sum());
		Assert.Equal(shares.Values.Max(), shares[Bundled("q1")]);

		Assert.Contains("Question: Q. " + Bundled("q1", 1, "Q"), looks[2]);
		Assert.Contains("MessageBoxText: Right answer! You won 1,000", looks[3]);
		// A second tap on 50:50 opens no lifeline pop-up.
		Assert.DoesNotContain("LifeLinePopUpText", looks[4]);
	}

	[Fact]
	public void QuittingTakesTheLastPrizeHomeAndFourteenRightAnswersWin()
	{
		using var game = new Game();
		// Quitting after two right answers takes 2,000 home.
		var looks = Looks(game.Run([.. ToMainGame(), .. Right(1), .. Right(2), "wait 5", "tap QuitGame", "tap QuitYes", "look", "tap MessageBtn", "wait 1.5", "look"]));
		Assert.Contains("MessageBoxText: You quit the game. You take home 2,000", looks[0]);
		Assert.StartsWith("IntroScreen", looks[1]);
		Assert.Equal("2000", TotalPrize(game));

		// The second game in this folder uses row 1 of the bundled fff set; thirteen Next taps
		// bring it to question 14, and the right answer there reaches GameWin.
		looks = Looks(game.Run([.. ToMainGame(1), .. Enumerable.Repeat("tap Next", 13), .. Answer(Bundled("q14")), "wait 1.5", "look", "tap Home", "wait 1.5", "look"]));
		Assert.StartsWith("GameWin", looks[0]);
		Assert.StartsWith("IntroScreen", looks[1]);
		// TotalPrize adds up the games played in the folder: 2000 from the quit plus 10000000 from
		// the win gives 10002000.
		Assert.Equal("10002000", TotalPrize(game));
	}
}

public class IntroTests
{
	[Fact]
	public void NameEntryTogglesSettingsShareAndTheBackKey()
	{
		using var game = new Game();
		var output = game.Run("wait 3", "look", "type NameInput Al", "look", "type NameInput Alice", "look", "tap Continue",
			"tap Settings", "wait 0.5", "look", "tap Sound", "tap Speak", "look", "key escape", "wait 0.5", "look",
			"key escape", "key escape", "look", "key escape", "look");
		var looks = Looks(output);
		// "Al" leaves Continue hidden and shows Required, "Alice" brings Continue back, and the
		// name is saved in lower case.
		Assert.Contains("EnterNameScreen: Enter your name", looks[0]);
		Assert.Contains("Required:", looks[1]);
		Assert.DoesNotContain("Continue:", looks[1]);
		Assert.Contains("Continue: Continue", looks[2]);
		Assert.DoesNotContain("Required:", looks[2]);
		Assert.DoesNotContain("EnterNameScreen", looks[3]);
		Assert.Equal("alice", game.Prefs().GetProperty("m_pname").GetString());
		Assert.Contains("Sound: Sound On", looks[3]);
		Assert.Contains("Sound: Sound Off", looks[4]);
		Assert.Contains("Speak: Speak Off", looks[4]);
		Assert.Contains("[sound] stop introMusic", output);
		// Once settings is closed, two more back presses end on the exit pop-up, an interstitial
		// is shown along the way, and one further press closes the pop-up.
		Assert.DoesNotContain("Sound:", looks[5]);
		Assert.Contains("[ad] interstitial", output);
		Assert.Contains("ExitPopUp: Do you want to exit?", looks[6]);
		Assert.DoesNotContain("ExitPopUp", looks[7]);

		// A second run in the same folder starts with Sound and Speak still off from the saved
		// prefs; Share writes myImage.png into the data folder, and with the network off it shows
		// a toast instead.
		output = game.Run("wait 3", "tap Settings", "wait 0.5", "look", "tap Share", "wait 1", "net off", "tap Settings", "wait 0.5", "tap Share", "wait 1");
		Assert.Contains("Sound: Sound Off", Looks(output)[0]);
		Assert.Contains("Speak: Speak Off", Looks(output)[0]);
		var image = Path.Combine(game.Data, "myImage.png");
		Assert.Contains("| " + image, output);
		// 0x89 is the first byte of the PNG signature.
		Assert.Equal(0x89, File.ReadAllBytes(image)[0]);
		Assert.Contains("[toast] Check Your Internet Connection!", output);
	}
}

public class ThirdPartiesTests
{
	[Fact]
	public void TheServersSettingsDriveTheUpdateMoreGamesYoYoAndQuitAndOfflineToasts()
	{
		// The server's settings with "1.0" raised to "2.0", which the asserts expect to bring up
		// the update offer.
		var settings = File.ReadAllText(Path.Combine(Repo, "stubs", "Server", "data", "settings.json")).Replace("\"1.0\"", "\"2.0\"");
		using var game = new Game(new() { ["settings.json"] = settings });
		var output = game.Run("wait 3", "look", "tap UpdateLater", "look", "tap Settings", "wait 0.5", "tap MoreGames", "wait 0.5", "look",
			"tap YoYo", "tap Achievements", "tap Quit", "tap Quit", "look");
		var looks = Looks(output);
		Assert.Contains("UpdateText: A new version", looks[0]);
		Assert.DoesNotContain("UpdateText", looks[1]);
		Assert.Contains("MoreGamesPanel: More Games", looks[2]);
		Assert.Contains("[url] market://details?id=com.example.wordpuzzle", output);
		Assert.Contains("[playgames] achievements", output);
		Assert.Contains("[ad] interstitial", output);
		Assert.Contains("ExitPopUp", looks[3]);

		var offline = Directory.CreateTempSubdirectory("quiz-data").FullName;
		// On a fresh offline folder no update is offered, and Achievements and More Games show
		// toasts instead of acting.
		output = game.RunIn(offline, "net off", "wait 3", "look", "tap Achievements", "tap RateUs", "tap Settings", "wait 0.5", "tap MoreGames", "tap Quit", "look");
		Assert.DoesNotContain("UpdateText", Looks(output)[0]);
		Assert.Contains("[toast] Check Your Internet Connection!", output);
		Assert.Contains("[toast] More Games List is not available!", output);
		Assert.Contains("ExitPopUp", Looks(output)[1]);
	}
}

public class LeaderboardTests
{
	[Fact]
	public void GlobalRankingShowsRegisteredPlayersByScore()
	{
		using var game = new Game();
		// Alice registers, banks one right answer of 1,000 and quits; the [1..] drops ToMainGame's
		// opening wait 3, because this script already starts with its own.
		game.Run(["wait 3", "type NameInput alice", "tap Continue", .. MainGameTests.ToMainGame()[1..], "wait 5", "tap " + Bundled("q1"), "tap LockYes", "tap MessageBtn", "wait 5", "tap QuitGame", "tap QuitYes", "wait 1"]);
		var second = Directory.CreateTempSubdirectory("quiz-data").FullName;
		game.RunIn(second, "wait 3", "type NameInput bartholomew jonathan smith", "tap Continue", "tap GlobalRanking", "wait 1");
		// The second player, on its own data folder, taps Next eight times and then quits, which
		// the board later shows as 1,60,000.
		game.RunIn(second, [.. MainGameTests.ToMainGame(), .. Enumerable.Repeat("tap Next", 8), "wait 5", "tap QuitGame", "tap QuitYes", "wait 1"]);

		// A score posted for Alice's id with a hash that does not match is refused with 403, and
		// the board below still shows her 1,000.
		var refused = new HttpClient().PostAsync($"http://127.0.0.1:{game.Port}/leaderboard/update_score",
			new StringContent($"{{\"dId\":\"{game.Prefs().GetProperty("m_did").GetString()}\",\"pName\":\"\",\"score\":\"99999999\",\"questionNo\":\"1\",\"hash\":\"0\"}}")).Result;
		Assert.Equal(403, (int)refused.StatusCode);

		var output = game.Run("wait 3", "tap GlobalRanking", "wait 1", "look", "net off", "tap GlobalRanking");
		var rows = Looks(output)[0].Split('\n').Where(line => line.StartsWith("Rank") || line.StartsWith("Name") || line.StartsWith("Score") || line.StartsWith("My"));
		// Each player gives a rank, name and score row: names are capitalised and a long one is
		// cut and ends in "..", scores are grouped as in 1,60,000, and the player's own row shows
		// You.
		Assert.Equal(["Rank: 1", "Name: Bartholomew Jonath..", "Score: 1,60,000", "Rank: 2", "Name: Alice", "Score: 1,000",
			"MyRank: 2", "MyName: You", "MyScore: 1,000"], rows);
		// With the network off, GlobalRanking shows a toast instead.
		Assert.Contains("[toast] Check Your Internet Connection!", output);
	}
}
