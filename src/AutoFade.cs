using UnityEngine;
using System.Collections;

/// <summary>
/// Loads a scene after the fade-out time, from an object that is kept across the load.
/// </summary>
public class AutoFade : MonoBehaviour
{
	private static AutoFade m_Instance;

	public static void LoadLevel(string aLevelName, float aFadeOutTime, float aFadeInTime, Color aColor)
	{
		if(!m_Instance)
		{
			m_Instance = new GameObject("AutoFade").AddComponent<AutoFade>();
			DontDestroyOnLoad(m_Instance.gameObject);
		}
		m_Instance.StartCoroutine(m_Instance.Fade(aLevelName, aFadeOutTime, aFadeInTime, aColor));
	}

	IEnumerator Fade(string aLevelName, float aFadeOutTime, float aFadeInTime, Color aColor)
	{
		yield return new WaitForSeconds(aFadeOutTime);
		Application.LoadLevel(aLevelName);
	}
}
