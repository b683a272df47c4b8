/*
 * Shows a rate prompt panel at most once per calendar day until the player rates. Start decides
 * eligibility from the stored date and rated flag. CheckForRatePopup then schedules ShowRateMyApp,
 * which scales the panel in. RateNow or RemindLater scale it out and deactivate it through
 * OnTweenComplete, while ThirdParties.i flags track whether it was shown this session and is on
 * screen.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class RateMyApp : MonoBehaviour
{
    bool b_canRateShow;
    public static RateMyApp Instance = null;
    DateTime curDateTime, lastDateTime;
    public Text _messageText;

    void Start()
    {
        Instance = this;

        if (ThirdParties.i.isRateUsActive == 0)
        {
            gameObject.SetActive(false);
        }

        if (_messageText && ThirdParties.i.RateUsText != string.Empty)
        {
            _messageText.text = ThirdParties.i.RateUsText;
        }


        // On the first run no date is stored, so today is saved and the day check below stays
        // false; the unset RATE_SHOW key still lets that first popup through.
        curDateTime = System.DateTime.Now;
        string dateStr = PlayerPrefs.GetString("LAST_DATE");
        if (dateStr == string.Empty)
        {
            dateStr = curDateTime.ToString();
            PlayerPrefs.SetString("LAST_DATE", curDateTime.ToString());
        }
        lastDateTime = System.DateTime.Parse(dateStr);
        Debug.Log("lastDateTime  :  " + lastDateTime.DayOfYear);

        if (PlayerPrefs.GetInt("RATED") == 0)
        {
            // Compares calendar days only, so a date saved earlier today blocks the popup until
            // tomorrow.
            if (lastDateTime.Date < curDateTime.Date)
            {
                b_canRateShow = true;
            }
        }
        else
        {
            b_canRateShow = false;
        }
    }

    public void CheckForRatePopup()
    {
        Debug.Log("rateUsPopupCount   :    " + DocumentClass._docClass.rateUsPopupCount);
        if (!ThirdParties.i.b_isRatePopupShown)
        {
            // Passes when the day is later than the saved one, or when the popup has never been
            // shown.
            if (b_canRateShow || PlayerPrefs.GetInt("RATE_SHOW") == 0)
            {
                Invoke("ShowRateMyApp", 0.5f);
            }
        }

    }

    public void ShowRateMyApp()
    {
        PlayerPrefs.SetInt("RATE_SHOW", 1);
        ThirdParties.i.b_isRatePopupShown = true;
        ThirdParties.i.b_isRateMyAppOn = true;
        transform.GetComponent<RectTransform>().DOScale(new Vector2(1.0f, 1.0f), 0.5f).SetEase(Ease.OutBack);
    }

    public void RateNow()
    {
        PlayerPrefs.SetInt("RATED", 1);
        ThirdParties.i.FlurryEvents("Rate My App: Popup OK");
        ThirdParties.i.GA_LogScreen("Rate My App: Popup OK");
        transform.GetComponent<RectTransform>().DOScale(new Vector2(0, 0), 0.5f).SetEase(Ease.InBack).OnComplete(OnTweenComplete);

        Application.OpenURL("market://details?id=com.telretix.kbc");
    }
    void OnTweenComplete()
    {
        ThirdParties.i.b_isRateMyAppOn = false;
        gameObject.SetActive(false);
    }
    public void RemindLater()
    {
        ThirdParties.i.FlurryEvents("Rate My App: Popup Cancel");
        ThirdParties.i.GA_LogScreen("Rate My App: Popup Cancel");
        transform.GetComponent<RectTransform>().DOScale(new Vector2(0, 0), 0.5f).SetEase(Ease.InBack).OnComplete(OnTweenComplete);

        // Saves the time captured in Start, so the popup can come back on the next calendar day.
        PlayerPrefs.SetString("LAST_DATE", curDateTime.ToString());
    }
}
