/*
 * Plays a given clip on this object's AudioSource and does nothing for a null clip or a missing
 * source.
 */
using UnityEngine;

public class MainMenu_ButtonAudio : MonoBehaviour {
	
	public static MainMenu_ButtonAudio Instance;
	
	void Awake () {
		Instance = this;
	}
	
	public void PlayClip( AudioClip clip )
	{
		if( clip == null ) return;
		if( audio )
		{
			audio.clip = clip;
			audio.Play();
		}
	}
}
