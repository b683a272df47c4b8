using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Runs the fourteen questions of the main game: the answer lock, the prize ladder, the four
/// lifelines and quitting. ButtonHandler and DocumentClass drive it through the static instance.
/// </summary>
public class MainGameScript : MonoBehaviour
{
	public static MainGameScript _mainGameScript;

	/// <summary>
	/// Index n is the prize for a right answer on level n; index 0 is what a player has before the
	/// first one. Levels 5 and 10 are safe: a wrong answer after them still takes their prize home.
	/// </summary>
	private int[] _prizes = { 0, 1000, 2000, 5000, 10000, 20000, 40000, 80000, 160000, 320000, 640000, 1250000, 2500000, 5000000, 10000000 };

	public GameObject questionText;
	public GameObject optionContainer;
	public GameObject prizeText;
	public GameObject lockPopUp;
	public GameObject messageBox;
	public GameObject lifeLinePopUp;
	public GameObject quitPopUp;
	public GameObject pollGraph;

	public bool isMessageBoxShown;
	public bool rightAnswer;
	public bool optionSet;
	public bool LifeLineBool;
	public string LifeLineString = string.Empty;

	int level = 1;
	bool doubleDip;
	string selectedOption;
	DemoEasySQLiteStaticController.Item question;

	void Awake()
	{
		_mainGameScript = this;
	}

	void Start()
	{
		DocumentClass.CurrentScene = "MainGameScene";
		DocumentClass._docClass.isLifeLineTappable = true;
		ShowQuestion();
	}

	void ShowQuestion()
	{
		string table = "q" + level;
		// PlayerPrefs counts the rows already served for each level, as the fastest-finger round
		// does, and wraps to row 0 after the last one.
		int num = PlayerPrefs.GetInt(table);
		if(num > DemoEasySQLiteStaticController._obj.TotalQueInTable(table) - 1)
		{
			num = 0;
		}
		PlayerPrefs.SetInt(table, num + 1);
		question = DemoEasySQLiteStaticController._obj.GetQuestionData(num, table);

		optionSet = false;
		for(int i = 0; i < 4; i++)
		{
			Transform option = optionContainer.transform.GetChild(i);
			option.gameObject.SetActive(true);
			option.GetComponent<Button>().interactable = true;
			option.GetChild(0).GetComponent<Text>().text = string.Empty;
		}
		prizeText.GetComponent<Text>().text = "Question " + level + " for " + CurrencyFormatter.NumberFormatter(_prizes[level]);
		questionText.GetComponent<Text>().text = "Q. " + question.Q;
		SoundManager._obj.PlayQuestionDisplayMusic();
		DocumentClass._docClass.Speak(question.Q);
		Invoke("SetOptionData", 5f);
	}

	void SetOptionData()
	{
		string[] options = { question.A, question.B, question.C, question.D };
		for(int i = 0; i < 4; i++)
		{
			optionContainer.transform.GetChild(i).GetChild(0).GetComponent<Text>().text = "ABCD"[i] + ": " + options[i];
			DocumentClass._docClass.Speak(options[i], TTSQueueMode.Add);
		}
		optionSet = true;
		SoundManager._obj.PlayMainQuestionMusic();
	}

	public void CancelSetOptionDadaInvoke()
	{
		CancelInvoke("SetOptionData");
	}

	public void AnswerClicked()
	{
		if(!optionSet || isMessageBoxShown)
			return;
		// Option buttons are named by their letters.
		selectedOption = EventSystem.current.currentSelectedGameObject.name;
		lockPopUp.SetActive(true);
		lockPopUp.transform.GetChild(0).GetComponent<Text>().text = "Lock option " + selectedOption + "?";
	}

	public void HideLockAnswerPopUp()
	{
		lockPopUp.SetActive(false);
	}

	public void CheckAnswer()
	{
		EtceteraAndroid.stop();
		SoundManager._obj.StopAllSounds();
		if(selectedOption == question.ANS)
		{
			rightAnswer = true;
			SoundManager._obj.PlayClapMusic();
			if(level == 14)
			{
				EndGame(_prizes[14]);
				AutoFade.LoadLevel("GameWin", DocumentClass._docClass.fadeTime, DocumentClass._docClass.fadeTime, Color.black);
				return;
			}
			ShowMessageBox("Right answer! You won " + CurrencyFormatter.NumberFormatter(_prizes[level]));
			RateMyApp.Instance.CheckForRatePopup();
		}
		else if(doubleDip)
		{
			// The double dip allows a second answer after a wrong first one.
			doubleDip = false;
			GameObject.Find(selectedOption).GetComponent<Button>().interactable = false;
			DocumentClass._docClass.Speak("Wrong answer. Choose again.");
		}
		else
		{
			rightAnswer = false;
			int safePrize = level > 10 ? _prizes[10] : level > 5 ? _prizes[5] : 0;
			SoundManager._obj.PlayWrongAnswerMusic();
			ShowMessageBox("Wrong answer! The right answer was " + question.ANS + ". You take home " + CurrencyFormatter.NumberFormatter(safePrize));
			DocumentClass.CurrentScene = "GameLoseScene";
			EndGame(safePrize);
		}
	}

	void ShowMessageBox(string message)
	{
		isMessageBoxShown = true;
		messageBox.SetActive(true);
		messageBox.transform.GetChild(0).GetComponent<Text>().text = message;
		DocumentClass._docClass.Speak(message);
		YoYoController._obj.ShowYoYo();
	}

	public void NextQuestion()
	{
		isMessageBoxShown = false;
		messageBox.SetActive(false);
		doubleDip = false;
		level++;
		ShowQuestion();
	}

	public void NextQuestion_Testing()
	{
		if(level == 14)
			return;
		CancelSetOptionDadaInvoke();
		NextQuestion();
	}

	/// <summary>
	/// Adds the winnings to TotalPrize and sends the total to the leaderboard, registering the
	/// player first when needed.
	/// </summary>
	void EndGame(int winnings)
	{
		PlayerPrefs.SetString("TotalPrize", DocumentClass.GetStringToDouble(PlayerPrefs.GetString("TotalPrize"), winnings.ToString()));
		int totalPrize = int.Parse(PlayerPrefs.GetString("TotalPrize"));
		if(PlayerPrefs.GetInt("P_REGISTEREDUSER") == 1)
		{
			LeaderboardData._obj.m_SubmitScore(totalPrize, level);
		}
		else
		{
			DocumentClass._docClass.registerFromScoreSubmit = true;
			DocumentClass._docClass.ScoreAfterRegister = totalPrize;
			DocumentClass._docClass.QueNoAfterRegister = level;
			RegisterUser._obj.m_RegisterGamer();
		}
	}

	public void ShowLifeLinePopUp()
	{
		DocumentClass.CurrentScene = "LifeLinePopUp";
		lifeLinePopUp.SetActive(true);
		lifeLinePopUp.transform.GetChild(0).GetComponent<Text>().text = "Use the " + LifeLineString + " lifeline?";
	}

	public void HideLifeLinePopUp()
	{
		DocumentClass.CurrentScene = "MainGameScene";
		lifeLinePopUp.SetActive(false);
	}

	public void LifeLineTaken()
	{
		int answer = "ABCD".IndexOf(question.ANS);
		if(LifeLineString == "5050")
		{
			// Hides the first two wrong options.
			for(int i = 0, hidden = 0; hidden < 2; i++)
			{
				if(i != answer)
				{
					optionContainer.transform.GetChild(i).gameObject.SetActive(false);
					hidden++;
				}
			}
		}
		else if(LifeLineString == "AudiencePoll")
		{
			// Each wrong option gets at most 20%, so the right one always gets the largest share.
			int rightShare = 100;
			for(int i = 0; i < 4; i++)
			{
				if(i != answer)
				{
					int share = Random.Range(0, 21);
					rightShare -= share;
					pollGraph.transform.GetChild(i).GetComponent<Text>().text = "ABCD"[i] + ": " + share + "%";
				}
			}
			pollGraph.transform.GetChild(answer).GetComponent<Text>().text = "ABCD"[answer] + ": " + rightShare + "%";
			pollGraph.SetActive(true);
			DocumentClass.CurrentScene = "PublicPollResult";
			SoundManager._obj.PlayAudiencePollMusic();
		}
		else if(LifeLineString == "DoubleDip")
		{
			doubleDip = true;
		}
		else if(LifeLineString == "FlipQuestion")
		{
			// The next row of the same level takes the question's place.
			CancelSetOptionDadaInvoke();
			ShowQuestion();
		}
		// Lifeline buttons are named as their LifeLineString; each is used once a game.
		GameObject.Find(LifeLineString).GetComponent<Button>().interactable = false;
		DocumentClass._docClass.isLifeLineTappable = true;
		LifeLineBool = false;
		LifeLineString = string.Empty;
	}

	public void HidePublicPollGraph()
	{
		DocumentClass.CurrentScene = "MainGameScene";
		pollGraph.SetActive(false);
	}

	public void ShowQuitGamePopUp()
	{
		if(isMessageBoxShown)
			return;
		DocumentClass.CurrentScene = "QuitGamePopUp";
		quitPopUp.SetActive(true);
	}

	public void HideQuitGamePopUp()
	{
		DocumentClass.CurrentScene = "MainGameScene";
		quitPopUp.SetActive(false);
	}

	/// <summary>
	/// The player takes home the prize of the last right answer, and the box leads to the intro.
	/// </summary>
	public void ShowQuitMessege()
	{
		rightAnswer = false;
		ShowMessageBox("You quit the game. You take home " + CurrencyFormatter.NumberFormatter(_prizes[level - 1]));
		DocumentClass.CurrentScene = "GameQuitScene";
		EndGame(_prizes[level - 1]);
	}
}
