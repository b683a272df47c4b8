/*
 * Holds app-wide state and services in one object that survives scene loads: question-data
 * syncing, JSON file I/O under persistentDataPath, text-to-speech, screenshot sharing, video ads
 * and back-key routing. On first launch the bundled JSON files are copied to persistent storage.
 * On every start the saved per-set versions are read and, when online, compared with a remote
 * version file. Changed question sets are then downloaded one at a time, each download starting
 * the next, and the remote version file is saved only once that chain passes set 14. Update reads
 * the static CurrentScene string to decide what the back key does.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.Advertisements;
public class DocumentClass : MonoBehaviour
{
	public static DocumentClass _docClass;
	private string _p_path;
	private string _extension = ".json";	
	public static string CurrentScene = string.Empty;

	string img_path;
	
	public float fadeTime = 0.5f;

	/// <summary>
	/// Number of the question set currently being downloaded. FetchQuestionData reads it and
	/// advances it.
	/// </summary>
	public int linkCounter = 1;
	
	/// <summary>
	/// Fifteen slots indexed by set number. Slot 0 is unused, and slots 1–14 are filled in Start
	/// from the saved versioncontrol.json.
	/// </summary>
	private string []  _version_Array = 
	{
		string.Empty,			string.Empty,		string.Empty,		string.Empty,		
		string.Empty,			string.Empty,		string.Empty,		string.Empty,
		string.Empty,			string.Empty,		string.Empty,		string.Empty,
		string.Empty,			string.Empty,		string.Empty
	}; 
	
	public string currentPkgID = string.Empty;
	/// <summary>
	/// Indexed by set number like _version_Array, so slot 0 is empty and set n downloads from entry
	/// n.
	/// </summary>
	private string []_questionUrl = 
	{
		string.Empty,
		"http://www.quizdata.example/0mobile/dynamic/kbc/data/qa/q1.json",
		"http://www.quizdata.example/0mobile/dynamic/kbc/data/qa/q2.json",
		"http://www.quizdata.example/0mobile/dynamic/kbc/data/qa/q3.json",
		"http://www.quizdata.example/0mobile/dynamic/kbc/data/qa/q4.json",
		"http://www.quizdata.example/0mobile/dynamic/kbc/data/qa/q5.json",
		"http://www.quizdata.example/0mobile/dynamic/kbc/data/qa/q6.json",
		"http://www.quizdata.example/0mobile/dynamic/kbc/data/qa/q7.json",
		"http://www.quizdata.example/0mobile/dynamic/kbc/data/qa/q8.json",
		"http://www.quizdata.example/0mobile/dynamic/kbc/data/qa/q9.json",
		"http://www.quizdata.example/0mobile/dynamic/kbc/data/qa/q10.json",
		"http://www.quizdata.example/0mobile/dynamic/kbc/data/qa/q11.json",
		"http://www.quizdata.example/0mobile/dynamic/kbc/data/qa/q12.json",
		"http://www.quizdata.example/0mobile/dynamic/kbc/data/qa/q13.json",
		"http://www.quizdata.example/0mobile/dynamic/kbc/data/qa/q14.json"
	};
	public string FFF_Link = "http://www.quizdata.example/0mobile/dynamic/kbc/data/qa/fff.json";
	public string Version_Control ="http://www.quizdata.example/0mobile/dynamic/kbc/data/qa/versioncontrol.json";
	
	/// <summary>
	/// Download handles indexed by linkCounter. Awake fills the list with 15 nulls so that indices
	/// 1–14 can be assigned directly.
	/// </summary>
	public List<WWW> _www;
	
	private WWW _version_www;

	public bool isLifeLineTappable = true;
	public bool registerFromLeaderboard;
	public bool registerFromScoreSubmit;
	public bool b_isGamePlayed = false;
	public bool b_isUpdatePupupShown = true;
	public bool b_installApp = false;

	public int ScoreAfterRegister;
	public int QueNoAfterRegister;

	public int rateUsPopupCount = 0;

	public string m_userName;

	public bool editNameState;

	public bool b_videoAdWached;
	public bool b_adsFreeShown;
	public bool b_adsFreeCancel;

	public bool b_adsFreeOn = false;	

	public static string noCnnection = "Check Your Internet Connection!";
	
	void Awake()
	{
		// A second instance from a reloaded scene destroys itself, so only the first survives
		// scene loads.
		if(_docClass != null)
		{
			GameObject.Destroy(gameObject);
			return;
		}	
		_p_path = Application.persistentDataPath; 
		_docClass = this; 
		GameObject.DontDestroyOnLoad(this);
		_www = new List<WWW>{null ,
		                     null,
		                     null,
		                     null,
		                     null,
		                     null,
		                     null,
		                     null,
		                     null,
		                     null,
		                     null,
		                     null,
		                     null,
		                     null,
		                     null};
	}
	void Start()
	{
		EtceteraAndroid.enableImmersiveMode(true);
		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID" , false);
		// GetInt returns 0 while the key is unset, so the copy repeats on each launch until
		// ResourcesToPersistent finishes all 14 sets.
		if(PlayerPrefs.GetInt("isFirstLoad") == 0)
			ResourcesToPersistent();
		// Saved set i's version is the first field of element i-1 in the VERSION_CONTROL array.
		var saved = JSON.Parse(File.ReadAllText(_p_path + "/versioncontrol" + _extension));
		for(int i = 1 ; i <= 14 ; i++)
			_version_Array[i] = saved["VERSION_CONTROL"][i-1][0].Value;
		if(IsInternetAvailable())
			StartCoroutine(FetchVersion_Data());
	}
	
	IEnumerator FetchVersion_Data()
	{
		_version_www = new WWW(Version_Control);
		yield return _version_www;
		StopCoroutine("FetchVersion_Data");
		if(_version_www.error != null)
		{
			Debug.Log("Version Control Data  Error :  "+ _version_www.error);
		}
		else
		{
			Debug.Log("Version Control Data Success :  "+ _version_www.text );
			var jd = JSON.Parse(_version_www.text);
			if(jd["VERSION_CONTROL"].Count > 0)
			{
				if(SavedVersions(14) != jd["VERSION_CONTROL"][14][0].AsFloat)
				{
					Debug.Log("FFF Version not equal = ");
					StartCoroutine(FetchFFF_Data());
				}
				// Starts the chain at the first set whose version differs. For example, if only
				// sets 3 and 7 changed, q3 is fetched, the rescan from 4 finds 7, and after q7 the
				// scan of 8–14 reaches i == 14 and saves the new version file.
				for(int i =1 ; i <= 14; i++)
				{
					if(SavedVersions(i) != jd["VERSION_CONTROL"][i-1][0].AsFloat)
					{
						Debug.Log("Version " + i+" not matching");
						linkCounter = i;
						StartCoroutine(FetchQuestionData());
						break;
					}
				}
			}
		}
	}

	public void ShowVideoAds()
	{
		if(ThirdParties.i.IsInternetAvailable() && Advertisement.IsReady())
		{
			var options = new ShowOptions();
			// The result is compared through its string form, and only a finished ad counts as
			// watched; from the fastest-finger scene that also moves on to the main game.
			options.resultCallback = result =>
			{
				if(result.ToString() == "Finished" )
				{
					b_videoAdWached = true;
					ThirdParties.i.FlurryEvents("Video Watched");
					ThirdParties.i.GA_LogScreen("Video Watched");
					if(Application.loadedLevelName == "FastestFingerFirst")
					{
						AutoFade.LoadLevel("MainGameScene", DocumentClass._docClass.fadeTime, DocumentClass._docClass.fadeTime, Color.black);						
					}
				}
			};
			Advertisement.Show (null,options);
		}
	}
	
	private float SavedVersions(int _index)
	{
		// Parses the stored version string, so slots 1–14 must hold numbers by the time this is
		// called.
		return float.Parse(_version_Array[_index]);
	}
	
	IEnumerator FetchFFF_Data()
	{
		WWW  _fff_www = new WWW(FFF_Link);
		yield return _fff_www;
		Debug.Log("2Nd Launch Fetching FFF Data = " + _fff_www.text);
		// Written only when the download succeeded, so a failed fetch keeps the previous fff.json.
		if(_fff_www.error == null)
			WriteJsonData("fff" , _fff_www.text);
		StopCoroutine("FetchFFF_Data");
	}
	
	IEnumerator FetchQuestionData()
	{
		Debug.Log("Link Counter = " + linkCounter);
		_www[linkCounter] = new WWW(_questionUrl[linkCounter]);
		yield return _www[linkCounter];
		// A failed download stops the scan: the set and versioncontrol.json stay as they were.
		if(_www[linkCounter].error != null)
			yield break;
		WriteJsonData("q"+linkCounter ,_www[linkCounter].text);
		Debug.Log("Inside Fetch Question Data ==== " + _www[linkCounter].text);
		// Moves past the set just saved and rescans only the sets after it.
		linkCounter += 1;
		if(linkCounter <= 14)
		{
			var jd = JSON.Parse(_version_www.text);
			for(int i = linkCounter ; i <= 14 ; i++)
			{
				if(SavedVersions(i) != jd["VERSION_CONTROL"][i-1][0].AsFloat)
				{
					linkCounter = i;
					StartCoroutine(FetchQuestionData());
					break;
				}
				// Reached only when every remaining set matches. When set 14 itself differs, the
				// loop breaks first, and the next call takes the else branch once linkCounter
				// becomes 15.
				if(i == 14)
				{
					WriteJsonData("versioncontrol" , _version_www.text);
				}
				
			}
		}
		else
		{
			WriteJsonData("versioncontrol" , _version_www.text);
			StopCoroutine("FetchQuestionData");
		}
	}
	
	public void WriteJsonData(string filename,string data)
	{
		if(filename == string.Empty)
		{
			Debug.LogError("File name can not be empty");
			return;
		}			
		
		// FileMode.Create truncates any existing file, so each write replaces
		// persistentDataPath/filename.json entirely.
		using (FileStream fs = new FileStream(_p_path + "/" + filename + this._extension, FileMode.Create,FileAccess.ReadWrite))
		{
			StreamWriter writer = new StreamWriter(fs);
			writer.Write(data);			
			writer.Flush();			
		}
	}
	
	public string ReadJsonData (string filename)
	{		

		
		if(filename == string.Empty)
		{
			Debug.LogError("File name can not be empty");
			return string.Empty;
		}			
		// Loads the bundled TextAsset by name without extension, not the persistent copy written
		// by WriteJsonData.
		return Resources.Load<TextAsset>(filename).text;
	}
	
	/// <summary>
	/// Resources.Load returns null for a missing asset, and reading .text then throws. In that case
	/// isFirstLoad stays unset and the copy is retried on the next launch.
	/// </summary>
	public void ResourcesToPersistent()
	{
		TextAsset _fff = Resources.Load<TextAsset>("fff");
		WriteJsonData("fff" , _fff.text);
		
		TextAsset _version = Resources.Load<TextAsset>("versioncontrol");
		WriteJsonData("versioncontrol" , _version.text);

		for(int i = 1 ; i <= 14 ; i++)
		{		
			TextAsset _q = Resources.Load<TextAsset>("q"+i);
			WriteJsonData("q"+i , _q.text);
			if(i== 14)
			{
				PlayerPrefs.SetInt("isFirstLoad" , 1);
			}
		}
	}
	
	public bool IsInternetAvailable()
	{
		bool _netAvailability = false;
		// Reports the kind of network reachability only; it does not confirm that a request will
		// succeed.
		switch(Application.internetReachability)
		{
		case NetworkReachability.NotReachable:
			_netAvailability = false;
			break;
			
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			_netAvailability = true;
			break;
			
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			_netAvailability = true;
			break;
		}
		return _netAvailability;
	}

	public void Speak(string _textToSpeech ,TTSQueueMode _currentQueue)
	{
		// Both Speak overloads do nothing while speech is switched off in SoundManager.
		if(SoundManager._obj.isSpeakOn)
			EtceteraAndroid.speak(_textToSpeech , _currentQueue);
	}

	public void Speak(string _textToSpeech)
	{
		if(SoundManager._obj.isSpeakOn)
			EtceteraAndroid.speak(_textToSpeech);
	}

	public IEnumerator saveScreenshotToSDCard(Action<string> completionHandler)
	{
		Debug.Log ("Image share call saveScreenshotToSDCard");
		// ReadPixels needs the frame fully rendered, so capture waits for the end of the frame.
		yield return new WaitForEndOfFrame();
		
		var tex = new Texture2D( Screen.width, Screen.height, TextureFormat.RGB24, false);
		tex.ReadPixels( new Rect( 0, 0, Screen.width, Screen.height ), 0, 0, false );
		
		var bytes = tex.EncodeToPNG();
		Destroy( tex );
		// Each capture overwrites the same file, and its path is passed to the completion handler.
		img_path = Path.Combine( Application.persistentDataPath, "myImage.png" );
		File.WriteAllBytes(img_path, bytes); 
		
		completionHandler(img_path);
	} 

	public void OnShare()
	{
		Debug.Log("In Share");
		// Delays the capture by 0.5 s before OnShareProcessed takes and shares the screenshot.
		Invoke("OnShareProcessed" , 0.5f);
	}

	public void OnShareProcessed()
	{
		if(ThirdParties.i.IsInternetAvailable())
		{
			StartCoroutine(_docClass.saveScreenshotToSDCard((path) => 
			                                                {
				EtceteraAndroid.shareWithNativeShareIntent("I love KBC 2015!\nPlay KBC game: https://play.google.com/store/apps/details?id=com.quizmaker.kbc", 
				                                           "KBC 2015", 
				                                           "Sharing a screenshot and text...", 
				                                           path);
			}));
		}
		else
		{
			EtceteraAndroid.showToast(noCnnection, true);
		}
	}

	public static string GetStringToDouble(string str1 ,string str2)
	{
		// Parses both strings, adds them and formats the sum, so "1.5" and "2" give "3.5".
		return (double.Parse(str1) + double.Parse(str2)).ToString();
	}
	void Update()
	{
		// The back key is routed by CurrentScene, and the branch order matters. In MainGameScene
		// the quit pop-up wins whenever no message box is shown, so the rate-app reminder branch
		// is reached only while a message box is up.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Debug.Log("CurrentScene = " + CurrentScene);
			if(CurrentScene == "IntroScene")
			{
				if(editNameState == true)
				{
					RegisterUser._obj.HideEditNameScreen();
				}
				else
				{
					// On the intro screen an interstitial is shown only if no rewarded video was
					// watched this session; otherwise the exit pop-up appears.
					if(ThirdParties.i.isFullscreenAdActive == 1 && ThirdParties.i.IsInternetAvailable() && 
					   ThirdParties.i.b_isInterstitialLoaded && !b_videoAdWached)
					{
						ThirdParties.i.ShowInterstitial();
					}
					else
					{
						IntroScript._introScreen.ShowExitPopUp();
					}
				}
			}
			else if(CurrentScene == "ExitPopUp")
			{
				IntroScript._introScreen.HideExitPopUp();
			}
			else if(CurrentScene == "FFFScene")
			{
				// On the fastest-finger scene, an open video-ad pop-up counts as skipping the
				// video and goes straight to the main game.
				if(VideoAdsController.Instance.b_popupOn)
				{
					VideoAdsController.Instance.b_popupOn = false;
					ThirdParties.i.FlurryEvents("Video Skipped");
					ThirdParties.i.GA_LogScreen("Video Skipped");
					AutoFade.LoadLevel("MainGameScene", DocumentClass._docClass.fadeTime, DocumentClass._docClass.fadeTime, Color.black);					
				}
				else
				{
					AutoFade.LoadLevel("IntroScreen", DocumentClass._docClass.fadeTime, DocumentClass._docClass.fadeTime, Color.black);
				}
			}
			else if(CurrentScene == "MainGameScene" && MainGameScript._mainGameScript.isMessageBoxShown == false)
			{
				MainGameScript._mainGameScript.ShowQuitGamePopUp();
			}
			else if(ThirdParties.i.b_isRateMyAppOn && CurrentScene == "MainGameScene")
			{
				RateMyApp.Instance.RemindLater();
			}
			else if(CurrentScene == "QuitGamePopUp")
			{
				MainGameScript._mainGameScript.HideQuitGamePopUp();
			}
			else if(CurrentScene == "GameWinScene")
			{
				AutoFade.LoadLevel("IntroScreen", DocumentClass._docClass.fadeTime, DocumentClass._docClass.fadeTime, Color.black);
			}
			else if(CurrentScene == "LifeLinePopUp")
			{
				MainGameScript._mainGameScript.HideLifeLinePopUp();
			}
			else if(CurrentScene == "PublicPollResult")
			{
				MainGameScript._mainGameScript.HidePublicPollGraph();
			}
			else if(CurrentScene == "GameLoseScene")
			{
				AutoFade.LoadLevel("IntroScreen", DocumentClass._docClass.fadeTime, DocumentClass._docClass.fadeTime, Color.black);
			}
			else if(CurrentScene == "GameQuitScene")
			{
				AutoFade.LoadLevel("IntroScreen", DocumentClass._docClass.fadeTime, DocumentClass._docClass.fadeTime, Color.black);
			}
			else if(CurrentScene == "MoreGameScreen")
			{
				IntroScript._introScreen.HideMoreGames();
			}
			else if(CurrentScene == "SettingScreen")
			{
				IntroScript._introScreen.OnSettingsClicked();
			}
			else if(CurrentScene == "GlobalLeaderboardScreen")
			{
				LeaderboardData._obj.HideLeaderboard();
			}
		}
	}
}
