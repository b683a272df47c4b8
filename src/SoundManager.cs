/*
 * Music and effects play on two separate AudioSources, so an effect such as the clap does not cut
 * off the current track, while StopAllSounds stops both. Music needs the sound switch on and its
 * track's flag at 1; effects need only the sound switch. The toggle methods write the labels
 * through soundHandler and speakHandler, which must be assigned before they are called.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Persistent singleton for the music, the sound effects and the speech switch. Both switches are
/// kept in PlayerPrefs; each music track also needs its PlayerPrefs flag, which LoadingScript sets.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public static SoundManager _obj;
	public bool isSpeakOn;
	public bool isSoundOn;
	public GameObject soundHandler;
	public GameObject speakHandler;
	public AudioSource musicSource;
	public AudioSource effectSource;
	public AudioClip introMusic, fffMusic, questionDisplayMusic, mainQuestionMusic, audiencePollMusic;
	public AudioClip clapMusic, wrongAnswerMusic, fireworksMusic;

	void Awake()
	{
		_obj = this;
		DontDestroyOnLoad(gameObject);
		// Default 1 means both switches are on at first launch.
		isSoundOn = PlayerPrefs.GetInt("SoundOn", 1) == 1;
		isSpeakOn = PlayerPrefs.GetInt("SpeakOn", 1) == 1;
	}

	public void soundOnOff()
	{
		isSoundOn = !isSoundOn;
		PlayerPrefs.SetInt("SoundOn", isSoundOn ? 1 : 0);
		// Turning sound off silences what is playing; turning it back on starts nothing until the
		// next Play call.
		if(!isSoundOn)
			StopAllSounds();
		toggleSoundButton();
	}

	public void speakOnOff()
	{
		isSpeakOn = !isSpeakOn;
		PlayerPrefs.SetInt("SpeakOn", isSpeakOn ? 1 : 0);
		if(!isSpeakOn)
			EtceteraAndroid.stop();
		toggleSpeakButton();
	}

	public void toggleSoundButton()
	{
		soundHandler.GetComponent<Text>().text = isSoundOn ? "Sound On" : "Sound Off";
	}

	public void toggleSpeakButton()
	{
		speakHandler.GetComponent<Text>().text = isSpeakOn ? "Speak On" : "Speak Off";
	}

	public void StopAllSounds()
	{
		musicSource.Stop();
		effectSource.Stop();
	}

	void PlayMusic(AudioClip clip, string flag)
	{
		// PlayerPrefs.GetInt returns 0 for a key never set, so with a missing or non-1 flag the
		// call does nothing and whatever the music source was playing goes on.
		if(isSoundOn && PlayerPrefs.GetInt(flag) == 1)
		{
			musicSource.clip = clip;
			musicSource.Play();
		}
	}

	void PlayEffect(AudioClip clip)
	{
		if(isSoundOn)
		{
			effectSource.clip = clip;
			effectSource.Play();
		}
	}

	public void PlayIntroMusic() { PlayMusic(introMusic, "IntroMusic"); }
	public void PlayFFF_Music() { PlayMusic(fffMusic, "FFFMusic"); }
	/// <summary>
	/// Stops whatever is on the music source, not only the fastest-finger track.
	/// </summary>
	public void StopFFF_Music() { musicSource.Stop(); }
	public void PlayQuestionDisplayMusic() { PlayMusic(questionDisplayMusic, "QuestionDisplayMusic"); }
	public void PlayMainQuestionMusic() { PlayMusic(mainQuestionMusic, "MainQuestionMusic"); }
	public void PlayAudiencePollMusic() { PlayMusic(audiencePollMusic, "AudiencePollMusic"); }
	public void PlayClapMusic() { PlayEffect(clapMusic); }
	public void PlayWrongAnswerMusic() { PlayEffect(wrongAnswerMusic); }
	public void PlayFireworksMusic() { PlayEffect(fireworksMusic); }
}
