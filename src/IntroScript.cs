/*
 * Drives the intro menu. It animates the logo in, opens the name entry screen on first run, and
 * opens and closes the update, exit, more-games, settings and ad-free overlays. Most overlay
 * changes also write DocumentClass.CurrentScene, so that string tracks which overlay is open or
 * holds IntroScene. Awake hands the sound and speak buttons to SoundManager, and Start schedules
 * StartScene half a second later.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IntroScript : MonoBehaviour
{
    public static IntroScript _introScreen;

    public GameObject introLogo;
    public GameObject ExitPopUp;
    public GameObject SpeakText;
    public GameObject SoundBtn;
    public GameObject _patchSet;
    public GameObject SettingsBtn;
    bool b_isSettingOpen;
    public GameObject moreGames;
    public bool b_isMoreGamesOn;
    public GameObject EnterNameScreen;
    public GameObject UpdatePopUp;
    public RectTransform adsFreeConfirm;

    public float smooth = 2F;
    public float tiltAngle = 30F;

    void Awake()
    {
        _introScreen = this;
        DocumentClass._docClass.b_videoAdWached = false;
        ThirdParties.i.HideBanner();
        // The logo starts at y 9; StartScene tweens it to y 1.20 after another 0.5 second delay,
        // one second after Start in all.
        introLogo.transform.position = new Vector3(introLogo.transform.position.x, 9, 0);


        SoundManager._obj.speakHandler = SpeakText;
        SoundManager._obj.toggleSpeakButton();

        SoundManager._obj.soundHandler = SoundBtn;
        SoundManager._obj.toggleSoundButton();
    }

    // Use this for initialization
    void Start()
    {
        DocumentClass.CurrentScene = "IntroScene";
        // The update popup is parked off-screen at x -1000; ShowUpdatePopUp and HideUpdatePopUp
        // move it between there and the center.
        UpdatePopUp.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1000, 00);

        ExitPopUp.transform.gameObject.SetActive(false);
        Invoke("StartScene", 0.5f);
    }

    /// <summary>
    /// Hide Confirm Video Ad 
    /// </summary>
    public void HideAdsFree()
    {
        DocumentClass._docClass.b_adsFreeCancel = true;
        // Both ad-free buttons shrink the confirm panel to zero over 0.5 seconds with an InBack
        // ease; this one only records the cancel.
        adsFreeConfirm.DOScale(new Vector2(0, 0), .5f).SetEase(Ease.InBack);
    }

    /// <summary>
    /// Shows the video ads.
    /// </summary>
    public void ShowVideoAds()
    {
        DocumentClass._docClass.b_adsFreeOn = false;
        adsFreeConfirm.DOScale(new Vector2(0, 0), .5f).SetEase(Ease.InBack);
        DocumentClass._docClass.ShowVideoAds();
    }

    void StartScene()
    {
        SoundManager._obj.StopAllSounds();
        SoundManager._obj.PlayIntroMusic();
        iTween.MoveTo(introLogo, iTween.Hash("delay", 0.5f, "y", 1.20f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        EtceteraAndroid.stop();
        // GetInt returns 0 for a missing key, so a first run also shows the name screen. Both
        // branches do nothing when no RegisterUser instance exists.
        if (PlayerPrefs.GetInt("NameEntered") == 0 )
        {
            if (RegisterUser._obj)
            {
                RegisterUser._obj.ShowEditNameScreen();
            }
        }
        else
        {
            if (RegisterUser._obj)
            {
                RegisterUser._obj.HideEditNameScreen();
            }
        }
        EtceteraAndroid.enableImmersiveMode(true);
        // Needs both a newer version and the flag still set. HideUpdatePopUp clears the flag, so
        // later StartScene runs skip the popup while it stays false.
        if (ThirdParties.i.b_isNewVersionAvailable && DocumentClass._docClass.b_isUpdatePupupShown)
        {
            ShowUpdatePopUp();
        }
    }

    public void ShowUpdatePopUp()
    {
        DocumentClass.CurrentScene = "isUpdatePopUp";
        UpdatePopUp.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 00);
        UpdatePopUp.transform.GetChild(2).GetComponent<Text>().text = ThirdParties.i.updateText;

    }
    public void HideUpdatePopUp()
    {
        DocumentClass._docClass.b_isUpdatePupupShown = false;
        DocumentClass.CurrentScene = "IntroScene";
        UpdatePopUp.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1000, 00);

    }

    public void ShowExitPopUp()
    {
        ThirdParties.i.b_isUpdatePupup = true;
        ExitPopUp.transform.gameObject.SetActive(true);
        DocumentClass.CurrentScene = "ExitPopUp";
    }
    public void HideExitPopUp()
    {
        // An interstitial is requested when the exit popup is dismissed, before returning to
        // IntroScene.
        ThirdParties.i.RequestInterstitial();
        DocumentClass.CurrentScene = "IntroScene";
        ExitPopUp.transform.gameObject.SetActive(false);
    }

    public void CloseApp()
    {
        _introScreen.ShowExitPopUp();
    }
    public void ShowMoreGames()
    {
        // Without a connection only a toast is shown.
        if (ThirdParties.i.IsInternetAvailable())
        {
            if (moreGames)
            {
                DocumentClass.CurrentScene = "MoreGameScreen";
                b_isMoreGamesOn = true;
                // Slides in to (0,0); HideMoreGames slides it back to (0,-650).
                moreGames.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 00), 0.5f).SetEase(Ease.OutBack);
            }
        }
        else
        {
            EtceteraAndroid.showToast(DocumentClass.noCnnection, true);
        }
    }

    public void HideMoreGames()
    {
        DocumentClass.CurrentScene = "IntroScene";
        b_isMoreGamesOn = false;
        moreGames.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, -650), .5f).SetEase(Ease.InBack);
    }
    public void OnSettingsClicked()
    {
        // Exactly the first five children of SettingsBtn are animated; with fewer children
        // GetChild throws.
        int settingsButtons = 5;
        if (!b_isSettingOpen)
        {
            DocumentClass.CurrentScene = "SettingScreen";
            if (_patchSet)
            {
                _patchSet.SetActive(true);
            }
            // Both branches activate each button before animating it, so closing runs MoveBackward
            // on visible buttons. The open flag flips only after the loop.
            for (int i = 0; i < settingsButtons; i++)
            {
                SettingsBtn.transform.GetChild(i).gameObject.SetActive(true);
                SettingsBtn.transform.GetChild(i).GetComponent<SettingBtnAnimation>().MoveForward();
            }
        }
        else
        {
            DocumentClass.CurrentScene = "IntroScene";
            if (_patchSet)
            {
                _patchSet.SetActive(false);
            }
            for (int i = 0; i < settingsButtons; i++)
            {
                SettingsBtn.transform.GetChild(i).gameObject.SetActive(true);
                SettingsBtn.transform.GetChild(i).GetComponent<SettingBtnAnimation>().MoveBackward();
            }
        }
        b_isSettingOpen = !b_isSettingOpen;
    }
}
