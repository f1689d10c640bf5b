/*
 * Keeps the newest manager in a static and plays a clip once on its AudioSource, either given
 * directly or by index into clips.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	public static AudioManager instance;
	public AudioClip[] clips;

	void Awake() {
		instance = this;
	}

	public void playSound(AudioClip clip) {
		GetComponent<AudioSource>().PlayOneShot(clip);
	}

	public void playSound(int i) {
		playSound(clips[i]);
	}
}
