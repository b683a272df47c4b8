/*
 * m_RegisterGamer posts the device identifier and the saved name, and on a true result stores the
 * returned id and key and sets P_REGISTEREDUSER to 1, the flag MainGameScript.EndGame checks to
 * skip registration. The name comes from m_pname, which ContinueGame writes, so registering before
 * that sends an empty name.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

/// <summary>
/// The player's name screen, and the player's registration with the game's server, after which it
/// does what DocumentClass's flags ask: show the leaderboard or submit the waiting score.
/// </summary>
public class RegisterUser : MonoBehaviour
{
	public static RegisterUser _obj;
	public GameObject EnterNameScreen;
	public string link_register;

	void Awake()
	{
		_obj = this;
	}

	public void ShowEditNameScreen()
	{
		EnterNameScreen.SetActive(true);
	}

	public void HideEditNameScreen()
	{
		DocumentClass._docClass.editNameState = false;
		EnterNameScreen.SetActive(false);
	}

	public void ContinueGame()
	{
		PlayerPrefs.SetString("m_pname", DocumentClass._docClass.m_userName);
		PlayerPrefs.SetInt("NameEntered", 1);
		HideEditNameScreen();
	}

	public void m_RegisterGamer()
	{
		// Without internet nothing is sent, and any pending flags in DocumentClass stay set for a
		// later registration.
		if(ThirdParties.i.IsInternetAvailable())
		{
			StartCoroutine(RegisterGamer());
		}
	}

	IEnumerator RegisterGamer()
	{
		JSONObject jsonString = new JSONObject();
		jsonString.AddField("dId", SystemInfo.deviceUniqueIdentifier);
		jsonString.AddField("pName", PlayerPrefs.GetString("m_pname"));
		WWW request = new WWW(link_register, System.Text.Encoding.UTF8.GetBytes(jsonString.ToString()));
		yield return request;

		if(request.error != null)
		{
			Debug.Log("register request error: " + request.error);
			yield break;
		}
		var jd = JSON.Parse(request.text);
		// A result that is not true ends here, with nothing stored and the DocumentClass flags
		// left set.
		if(!jd["result"].AsBool)
		{
			yield break;
		}
		PlayerPrefs.SetString("m_did", jd["data"]["dId"].Value);
		PlayerPrefs.SetString("m_key", jd["data"]["key"].Value);
		PlayerPrefs.SetInt("P_REGISTEREDUSER", 1);
		// The two flags are checked in turn, so one registration can both show the leaderboard and
		// submit the waiting score; each flag is cleared before its action runs.
		if(DocumentClass._docClass.registerFromLeaderboard)
		{
			DocumentClass._docClass.registerFromLeaderboard = false;
			LeaderboardData._obj.ShowLeaderboardAfterRegister();
		}
		if(DocumentClass._docClass.registerFromScoreSubmit)
		{
			DocumentClass._docClass.registerFromScoreSubmit = false;
			LeaderboardData._obj.m_SubmitScore(DocumentClass._docClass.ScoreAfterRegister, DocumentClass._docClass.QueNoAfterRegister);
		}
	}
}
