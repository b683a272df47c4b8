/*
 * Submits the player's score to a server, fetches the leaderboard and fills and slides in a UI
 * list. m_SubmitScore starts SubmitScore, which posts the score with a SHA-1 hash and, on success,
 * calls m_GetLeaderBoard. That method either starts registration for unregistered users or runs
 * GetLeaderBoard, which ShowLeaderboardAfterRegister also starts directly. GetLeaderBoard parses
 * the reply into m_LeaderboardData and the m_my fields. It then calls SetLeaderboardData, which
 * sizes the strip pool through SetGridSize and writes each row, and finally ShowLeaderboard
 * animates the screen in.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

using SimpleJSON;

public class LeaderboardData : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake to the latest instance; GetLeaderBoard fills the board through it.
    /// </summary>
    public static LeaderboardData _obj;
    /// <summary>
    /// Title-cased names longer than this are cut to this many characters plus "..", so with 18 a
    /// 25-character name shows as 20 characters.
    /// </summary>
    public int maxNameLength = 18;

    /// <summary>
    /// Pool of strip objects reused across boards; it is only ever added to, never shrunk.
    /// </summary>
    private List<GameObject> LeaderboardStripArray;
    public GameObject m_strip;
    public GameObject _parentLeaderboardData;
    public GameObject youRank;
    public GameObject LeaderBoardScreen;

    public string link_update_score;
    public string link_get_leaderboard;

    string m_uID;
    public string m_userName;

    public string m_myRank;
    public string m_myName;
    public string m_myScore;

	public int TOTAL_PLAYERS;

	/// <summary>
	/// Entries in server order; index i is displayed as rank i + 1.
	/// </summary>
	public List<SetLeaderboradData> m_LeaderboardData;
    public struct SetLeaderboradData
    {
        public string s_name;
        public string s_score;
    }
    public GameObject m_leaderboard;

	private string filterStr="Telretix Register User ";

    void Awake()
    {
        _obj = this;
        LeaderboardStripArray = new List<GameObject>();
    }
    void SetGridSize()
    {
        Debug.Log("m_LeaderboardData.Count +++++++++++ :   "+ m_LeaderboardData.Count);
        // Each pass adds one strip while the pool is short, so a pool of 3 with 5 entries gains 2
        // strips and ends at 5.
        for (int i = 0; i < m_LeaderboardData.Count; i++)
        {
            if (LeaderboardStripArray.Count < m_LeaderboardData.Count)
            {
                GameObject go = Instantiate(m_strip, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
                go.transform.SetParent(_parentLeaderboardData.transform);
                // Resets local scale after reparenting, since SetParent keeps the world scale by
                // default.
                go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);                
                LeaderboardStripArray.Add(go);
            }
        }
        // Strips beyond this board's entries are hidden until a larger board needs them again.
        for (int i = 0; i < LeaderboardStripArray.Count; i++)
            LeaderboardStripArray[i].SetActive(i < m_LeaderboardData.Count);

        RectTransform rectTrans = transform.GetComponent<RectTransform>();
        // Grid height grows 33 units per entry beyond ten, so 15 entries give 5 * 33 = 165. With
        // ten or fewer entries it is reset to zero.
        if (m_LeaderboardData.Count > 10)
        {
            rectTrans.sizeDelta = new Vector2(0, 33 * (m_LeaderboardData.Count - 10));
        }
        else
            rectTrans.sizeDelta = new Vector2(0, 0);

    }

    public void SetLeaderboardData()
    {
        Debug.Log("In Set Leaderboard Data");
        // Must run first so a strip exists for every index written below.
        SetGridSize();
        for (int i = 0; i < m_LeaderboardData.Count; i++)
        {          
            // Strip children are read by position: 1 is rank, 2 is name, 3 is score.
            LeaderboardStripArray[i].transform.GetChild(1).gameObject.GetComponent<Text>().text = (i + 1).ToString();
            string m_uName = m_LeaderboardData[i].s_name;
            m_uName = ToTitleCase(m_uName);
            if (m_uName.Length > maxNameLength)
            {
                // Drops everything from maxNameLength to the end of the string.
                m_uName = m_uName.Remove(maxNameLength, m_uName.Length - maxNameLength);
                m_uName += "..";
            }
            LeaderboardStripArray[i].transform.GetChild(2).gameObject.GetComponent<Text>().text = m_uName;
            // A score that is not a number makes double.Parse throw, which stops filling the
            // remaining rows and the own-rank row.
            LeaderboardStripArray[i].transform.GetChild(3).gameObject.GetComponent<Text>().text = CurrencyFormatter.NumberFormatter(double.Parse(m_LeaderboardData[i].s_score));
        }        
        // The own-rank row uses children 0 to 2 and shows "You" in place of the player's name.
        youRank.transform.GetChild(0).gameObject.GetComponent<Text>().text = m_myRank;
        youRank.transform.GetChild(1).gameObject.GetComponent<Text>().text = "You";
        youRank.transform.GetChild(2).gameObject.GetComponent<Text>().text = CurrencyFormatter.NumberFormatter(double.Parse(m_myScore));
     

    }
    private string ToTitleCase(string input)
    {
        // Uses the current culture; .NET leaves words that are entirely uppercase unchanged.
        return System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(input);
    }
	public void m_SubmitScore(int _receivedScore,int _received_Q_No)
	{		
        m_leaderboard = GameObject.Find("Leaderboard");
        // With no connection nothing is sent and the board is not refreshed.
        if(ThirdParties.i.IsInternetAvailable())
		{
           StartCoroutine(SubmitScore(_receivedScore,_received_Q_No));
		}
	}

	IEnumerator SubmitScore(int _receivedScore,int _received_Q_No)
	{
		// The hash covers the score text followed by the key stored under "m_key".
		string m_hash_key = GetHashKey (_receivedScore.ToString (), PlayerPrefs.GetString ("m_key"));
		string m_did  = PlayerPrefs.GetString("m_did");
		string m_name = PlayerPrefs.GetString("m_pname");		
		string m_score=  ""+_receivedScore;
		string m_questionNo = ""+_received_Q_No;


		JSONObject jsonString = new JSONObject();
		jsonString.AddField("dId", m_did);
		jsonString.AddField("pName", m_name);
		jsonString.AddField("score", m_score);
		jsonString.AddField("questionNo", m_questionNo);			
		jsonString.AddField("hash", m_hash_key);

		var encoding = new System.Text.UTF8Encoding();
		byte[] pData = encoding.GetBytes (jsonString.ToString ());
		// Supplying a body makes WWW send a POST.
		WWW request = new WWW (link_update_score,pData);
		yield return request;

		if (request.error != null)
		{
			Debug.Log(filterStr+"  update_score   request error: "+request.error);
		}			
		else
		{
			Debug.Log(filterStr+"******************score update success*******************" + request.text);			
            // Refreshes through the same scene, connection and registration checks as opening the
            // board manually.
            m_GetLeaderBoard();
		}

	}
   
	public void m_GetLeaderBoard()
	{
		Debug.Log("P_REGISTEREDUSER = "+PlayerPrefs.GetInt("P_REGISTEREDUSER"));

        // Outside IntroScreen or without a connection this does nothing.
        if((Application.loadedLevelName == "IntroScreen") && (ThirdParties.i.IsInternetAvailable()))
		{			
			if(PlayerPrefs.GetInt("P_REGISTEREDUSER") == 0)
			{
				// Marks that registration was started from the leaderboard before handing over to
				// RegisterUser.
				DocumentClass._docClass.registerFromLeaderboard = true;
				RegisterUser._obj.m_RegisterGamer();
			}
			else
			{
				StartCoroutine(GetLeaderBoard());
			}
		}

	}

	/// <summary>
	/// Skips the scene, connection and registration checks of m_GetLeaderBoard.
	/// </summary>
	public void ShowLeaderboardAfterRegister()
	{
		StartCoroutine(GetLeaderBoard());
	}

	IEnumerator GetLeaderBoard()
	{		
	
		m_leaderboard = GameObject.Find("Leaderboard");
		// Cleared before the request, so a failed or rejected request leaves the list empty.
		m_LeaderboardData=new List<SetLeaderboradData>();
		
		string m_dId  = PlayerPrefs.GetString("m_did");
					
		JSONObject jsonString = new JSONObject(JSONObject.Type.OBJECT);
		jsonString.AddField("dId", m_dId);

		Debug.Log(filterStr+"   link_get_leaderboard jsonString: "+jsonString);

		byte[] pData = System.Text.Encoding.ASCII.GetBytes (jsonString.ToString ());

		WWW request = new WWW (link_get_leaderboard,pData);
		yield return request;
		
		if (request.error != null)
		{
			Debug.Log(filterStr+"    get_leaderboard  request error: "+request.error);
		}	
		else
		{
			m_LeaderboardData=new List<SetLeaderboradData>();
			Debug.Log(filterStr+"    ******************score update success*******************" + request.text);

			var jd  = JSON.Parse(request.text);
			
			// Only a reply whose "result" is true is parsed; otherwise nothing is shown.
			if(jd["result"].AsBool)
			{
				int m_length     = jd["data"]["leaderboard"].Count;
				// Counts only the entries returned in this reply.
				TOTAL_PLAYERS    = m_length;				
				for(int i=0;i<m_length; ++i)
				{
					
					string s_name    = jd["data"]["leaderboard"][i]["name"].Value;
					string s_score 	 = jd["data"]["leaderboard"][i]["highscore"].Value;
					m_LeaderboardData.Add(new SetLeaderboradData{s_name = s_name ,s_score = s_score	});
				}               

                // The player's own row comes from the first element of "position".
                m_myRank = jd["data"]["position"][0]["rank"].Value;
                m_myName = jd["data"]["position"][0]["name"].Value;
                m_myScore = jd["data"]["position"][0]["highscore"].Value;             

                Debug.Log("Dataaaaaaaaaaaaaa = " + m_leaderboard);
                // GameObject.Find returns null when no active object is named "Leaderboard"; then
                // the board is neither filled nor shown.
                if (m_leaderboard)
                {
                    if (ThirdParties.i.isBannerActiveOutgame == 1)
                    {
                        m_leaderboard.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                    }
                    else
                    {
                        m_leaderboard.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                    }                        

                    if(_obj!=null)
                       _obj.SetLeaderboardData();

                    ShowLeaderboard();
                }

            }       
        } 
			
	}

    public void ShowLeaderboard()
    {
        DocumentClass.CurrentScene = "GlobalLeaderboardScreen";
        // Slides to (0, 0) over 0.5 seconds with an overshoot; HideLeaderboard moves it back to y
        // 650.
        LeaderBoardScreen.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.5f).SetEase(Ease.OutBack); 
    }
    public void HideLeaderboard()
    {
        DocumentClass.CurrentScene = "IntroScene";
        LeaderBoardScreen.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 650), 0.5f).SetEase(Ease.InBack);
    }

   /// <summary>
   /// Returns SHA-1 of the ASCII bytes of score then key as lowercase hex, 40 characters; bytes
   /// 0x0A, 0xFF become "0A-FF" and then "0aff".
   /// </summary>
   private string GetHashKey(string  score , string key)
   {
        var m_data = score + key;
        Debug.Log("m_data  :  "+ score);

		System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();        
        System.Security.Cryptography.SHA1Managed sha = new System.Security.Cryptography.SHA1Managed();
        byte[] hash = sha.ComputeHash(ascii.GetBytes(m_data));
        string str = System.BitConverter.ToString (hash).Replace ("-", string.Empty).ToLowerInvariant ();

		Debug.Log ("str  :  " + str);
		return str;
   }
}
