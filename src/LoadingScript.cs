/*
 * Sets first-launch defaults in PlayerPrefs, turns on Android immersive mode and text-to-speech,
 * then after 1.5 seconds fades into IntroScreen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class LoadingScript : MonoBehaviour {

	public GameObject _9gamesScreen;

	void Awake (){
		// On a first launch, when the flag is still 0, the flag is set and the five music settings
		// are switched on.
		if(PlayerPrefs.GetInt("isPreviouslyViewed")==0){
			PlayerPrefs.SetInt("isPreviouslyViewed",1);
			PlayerPrefs.SetInt("AudiencePollMusic",1);
			PlayerPrefs.SetInt("FFFMusic",1);
			PlayerPrefs.SetInt("IntroMusic",1);
			PlayerPrefs.SetInt("MainQuestionMusic",1);
			PlayerPrefs.SetInt("QuestionDisplayMusic",1);
		}
		// Seeds TotalPrize with "0" when it is missing or empty.
		if(PlayerPrefs.GetString("TotalPrize")==string.Empty){
			PlayerPrefs.SetString("TotalPrize","0");
		}

		EtceteraAndroid.enableImmersiveMode( true );

		EtceteraAndroid.initTTS();
	}
	void Start () {
		StartCoroutine(LoadMainMenu());
	}

	IEnumerator Load9GameScreen(){
		
		yield return new WaitForSeconds(2);
		StartCoroutine(LoadMainMenu());
	}
	IEnumerator LoadMainMenu(){

		yield return new WaitForSeconds(1.5f);
		AutoFade.LoadLevel("IntroScreen",DocumentClass._docClass.fadeTime,DocumentClass._docClass.fadeTime,Color.black);
	}
}
