/*
 * Registers itself as Instance on Awake, then plays one shot of every clip whose name matches.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public static SoundManager Instance;
	public AudioClip[] clips;

	void Awake(){
		Instance = this;
	}

	public void playSfx(string clipName){
		foreach (AudioClip clip in clips) {
			if (clip.name == clipName) {
				GetComponent<AudioSource> ().PlayOneShot (clip);
			}
		}
	}
}
