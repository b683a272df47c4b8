using UnityEngine;

/// <summary>
/// The video offer after a won fastest-finger round. A watched video goes on to the main game
/// through DocumentClass.ShowVideoAds; the back key skips it and goes on too.
/// </summary>
public class VideoAdsController : MonoBehaviour
{
	public static VideoAdsController Instance;
	public GameObject videoPopUp;
	public bool b_popupOn;

	void Awake()
	{
		Instance = this;
	}

	public void ShowVideoAdsScreen()
	{
		b_popupOn = true;
		videoPopUp.SetActive(true);
	}

	public void WatchVideo()
	{
		DocumentClass._docClass.ShowVideoAds();
	}
}
