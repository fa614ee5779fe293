/*
 * Plays the custom clip on every click of this object's Button through a temporary AudioSource at
 * the sfx volume, and removes it after the clip's length.
 */
using UnityEngine;
using UnityEngine.UI;
public class ButtonSound : MonoBehaviour {
	public AudioClip custom;
	private AudioSource audioSource;
	void Start () {
		GetComponent<Button>().onClick.AddListener(
				    delegate { Play(); }
			    );
	}
	void Play () {
		audioSource = new GameObject("Play Button Sound").AddComponent<AudioSource>();
		audioSource.PlayOneShot(custom, SoundManager.audioVolume[SoundType.sfx.ToString()]);
		Destroy(audioSource.gameObject, custom.length);
	}
}
