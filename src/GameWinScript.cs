/*
 * On start, hides the banner, calls EtceteraAndroid.stop and records GameWinScene.
 */
using UnityEngine;

public class GameWinScript : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
        ThirdParties.i.HideBanner();
        EtceteraAndroid.stop();
        DocumentClass.CurrentScene = "GameWinScene";
	}
}
