/*
 * Runs one Fastest Finger First round. It loads the next question from the "fff" table using a
 * PlayerPrefs counter, then shows and speaks the question. After a delay it fills in and speaks
 * four options and starts a 20-second countdown. Control runs from Start to FastestFingerData,
 * then to SetQuestionData after 1 second and to SetOptionData 12 seconds later, while Update ticks
 * the timer and OptionPressed collects presses. The round ends when every option button has been
 * pressed, with the press order checked against the stored answer, or when the timer hits zero;
 * both paths show fff_won_image with a result message.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FastestFingerScript : MonoBehaviour
{
	/// <summary>
	/// Set in Awake so other scripts can reach the active instance; a later Awake overwrites it.
	/// </summary>
	public static FastestFingerScript _fastestFingerScript;
    /// <summary>
    /// Seconds left in the round. Update counts it down only after SetOptionData sets
    /// startCountDown, and OptionPressed takes 20 minus this value as the elapsed time.
    /// </summary>
    private float fff_totalTime = 20f;

    /// <summary>
    /// Holds one question row: the question, four option texts and ANS, which OptionPressed
    /// compares with the joined names of the pressed buttons.
    /// </summary>
    public struct FFF_Data
    {
        public string Q;
        public string A;
        public string B;
        public string C;
        public string D;
        public string ANS;
    }

    public FFF_Data fff_Data = new FFF_Data();

    string Q, A, B, C, D, ANS;
    string userAnswer;

    /// <summary>
    /// totalOptionLength is the number of option buttons, counted in SetQuestionData; optionCounter
    /// counts presses, and the round is judged when the two are equal.
    /// </summary>
    int totalOptionLength, optionCounter;
    /// <summary>
    /// fff_Complete halts the countdown; fff_timeOut lets the timeout branch in Update run only
    /// once.
    /// </summary>
    public bool fff_Complete, fff_Win, fff_timeOut;
    public GameObject optionContainer;
    public GameObject FFF_Question;
    public GameObject fff_won_image;
    public GameObject countDownTimer;
    public GameObject winText;
    /// <summary>
    /// While true, Update returns at once, so the timer freezes and no timeout can happen;
    /// SetTestMode flips it.
    /// </summary>
    public bool b_testMode ;
    public bool startCountDown;

    private void Awake()
    {
        _fastestFingerScript = this;
        fff_won_image.transform.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        ThirdParties.i.ShowBanner();
        DocumentClass.CurrentScene = "FFFScene";
        EtceteraAndroid.stop();
        FastestFingerData();
    }

    public void SetTestMode()
    {
        b_testMode = !b_testMode;
    }

    // Update is called once per frame
    void Update()
    {
        if (b_testMode)
        {
            return;
        }
        // Timeout is checked first. Setting fff_timeOut and clearing startCountDown keeps
        // FFF_TimeOut from running again on later frames.
        if (fff_totalTime <= 0 && !fff_timeOut)
        {
            fff_timeOut = true;
            startCountDown = false;
            countDownTimer.transform.GetComponent<Text>().text = "00.00";
            FFF_TimeOut();
        }
        else if (!fff_Complete && startCountDown)
        {
            fff_totalTime -= Time.deltaTime;
            // The 00.00 format pads to two integer digits, so 7.456 seconds shows as 07.46.
            countDownTimer.transform.GetComponent<Text>().text = string.Format("{0:00.00}", fff_totalTime);
        }
    }

    public void FastestFingerData()
    {          
        ThirdParties.i.FlurryEvents("FFF-" + (PlayerPrefs.GetInt("FFF") + 1));
        ThirdParties.i.GA_LogScreen("FFF-" + (PlayerPrefs.GetInt("FFF") + 1));
        Debug.Log("FFF-" + (PlayerPrefs.GetInt("FFF") + 1));
        // With an empty table, fff_Data keeps what it already held, and the question is still
        // shown after 1 second.
        if (DemoEasySQLiteStaticController._obj.TotalQueInTable("fff") > 0)
        {
            // The stored value is the index of the next row and wraps to 0 once it passes the last
            // row. With 5 rows and a stored 5, num becomes 0 and 1 is saved; with a stored 3, row
            // 3 is used and 4 is saved.
            var num = PlayerPrefs.GetInt("FFF");
            if (num > DemoEasySQLiteStaticController._obj.TotalQueInTable("fff") -1)
            {
                num = 0;
                PlayerPrefs.SetInt("FFF", 0);
            }
            PlayerPrefs.SetInt("FFF", PlayerPrefs.GetInt("FFF") + 1);

            DemoEasySQLiteStaticController.Item selectRow = DemoEasySQLiteStaticController._obj.GetQuestionData(num, "fff");
            fff_Data.Q = selectRow.Q;
            fff_Data.A = selectRow.A;
            fff_Data.B = selectRow.B;
            fff_Data.C = selectRow.C;
            fff_Data.D = selectRow.D;
            fff_Data.ANS = selectRow.ANS;
        }

        // Starts the delayed chain: the question after 1 second, then the options 12 seconds after
        // that.
        Invoke("SetQuestionData", 1f);
    }

    void SetQuestionData()
    {
        EtceteraAndroid.stop();
        TTSQueueMode mode = TTSQueueMode.Add;
        string _text = "          ";

        FFF_Question.transform.GetComponent<UnityEngine.UI.Text>().text = "Q. " + fff_Data.Q;

        DocumentClass._docClass.Speak(fff_Data.Q, mode);
        // In Add mode the string of spaces is queued after the question rather than replacing it.
        DocumentClass._docClass.Speak(_text, mode);

        // Counted before any press can register, since OptionPressed ignores input until
        // SetOptionData sets startCountDown.
        totalOptionLength = optionContainer.transform.GetComponentsInChildren<Button>().Length;
        Invoke("SetOptionData", 12f);
    }

    void SetOptionData()
    {
        SoundManager._obj.PlayFFF_Music();
        EtceteraAndroid.stop();
        startCountDown = true;
        TTSQueueMode mode = TTSQueueMode.Add;
        string _text = "          ";
        DocumentClass._docClass.Speak("Your Options are...........", mode);

        // Expects the first four children of optionContainer to each hold a Text on its own first
        // child.
        optionContainer.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = "A: " + fff_Data.A;
        optionContainer.transform.GetChild(1).transform.GetChild(0).GetComponent<Text>().text = "B: " + fff_Data.B;
        optionContainer.transform.GetChild(2).transform.GetChild(0).GetComponent<Text>().text = "C: " + fff_Data.C;
        optionContainer.transform.GetChild(3).transform.GetChild(0).GetComponent<Text>().text = "D: " + fff_Data.D;

        DocumentClass._docClass.Speak(_text, mode);
        DocumentClass._docClass.Speak(fff_Data.A, mode);
        DocumentClass._docClass.Speak(_text, mode);
        DocumentClass._docClass.Speak(fff_Data.B, mode);
        DocumentClass._docClass.Speak(_text, mode);
        DocumentClass._docClass.Speak(fff_Data.C, mode);
        DocumentClass._docClass.Speak(_text, mode);
        DocumentClass._docClass.Speak(fff_Data.D, mode);
    }

    // Click Action Event
    public void OptionPressed()
    {
        if (!startCountDown)
        {
            return;
        }
        optionCounter++;
        // Each pressed button is disabled so it counts once, and its GameObject name is appended.
        // Pressing buttons named X then Y gives "XY", and that string must equal ANS once all
        // buttons are pressed.
        var optionName = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name;
        GameObject.Find(optionName).GetComponent<UnityEngine.UI.Button>().interactable = false;
        userAnswer += optionName;
        if (optionCounter == totalOptionLength)
        {
            EtceteraAndroid.stop();
            SoundManager._obj.StopFFF_Music();
            fff_Complete = true;
            string winMessage;
            if (userAnswer == fff_Data.ANS)
            {
                ThirdParties.i.FlurryEvents("FFF Won");
                ThirdParties.i.GA_LogScreen("FFF Won");
                fff_Win = true;
                fff_won_image.transform.gameObject.SetActive(true);
                // Elapsed time: with 12.35 seconds left this is 7.65, shown as 07.65.
                float _time = 20f - fff_totalTime;
                SoundManager._obj.PlayClapMusic();
                winMessage  = "Congratulation, You won the Fastest Finger First Round in " + string.Format("{0:00.00}", _time) + " seconds";
                DocumentClass._docClass.Speak(winMessage);
                // The children winText and nextBtn/PlayGame are found by name; the same panel also
                // shows the loss messages.
                fff_won_image.transform.FindChild("winText").GetComponent<Text>().text = winMessage;
                fff_won_image.transform.FindChild("nextBtn").transform.FindChild("PlayGame").GetComponent<Text>().text = "Play Game";
            }
            else
            {
                fff_Win = false;
                fff_won_image.transform.gameObject.SetActive(true);
                winMessage = "Sorry, You given the wrong answer. You lost the Fastest Finger First Round";
                DocumentClass._docClass.Speak(winMessage);
                fff_won_image.transform.FindChild("winText").GetComponent<Text>().text = winMessage;
                fff_won_image.transform.FindChild("nextBtn").transform.FindChild("PlayGame").GetComponent<Text>().text = "Play Again";
            }
        }
    }

    /// <summary>
    /// Called from Update when the timer reaches zero; it sets the same completion flags as a wrong
    /// answer and reuses the result panel.
    /// </summary>
    public void FFF_TimeOut()
    {
        EtceteraAndroid.stop();
        fff_Complete = true;
        fff_Win = false;
        fff_won_image.transform.gameObject.SetActive(true);
        var timeOutMessage = "Sorry, You ran out of time. You lost the Fastest Finger First Round";
        DocumentClass._docClass.Speak(timeOutMessage);
        fff_won_image.transform.FindChild("winText").GetComponent<Text>().text = timeOutMessage;
        fff_won_image.transform.FindChild("nextBtn").transform.FindChild("PlayGame").GetComponent<Text>().text = "Play Again";
    }





}
