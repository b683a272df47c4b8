using UnityEngine;

/// <summary>
/// Starts the fireworks sound when this object starts.
/// </summary>
public class FireworksScript : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
        SoundManager._obj.PlayFireworksMusic();
	}


}
