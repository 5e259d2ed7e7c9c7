using UnityEngine;
using System.Collections;

/// <summary>
/// Plays sound effects through the AudioSource on its object. It makes itself Instance when it
/// wakes, so scripts reach it as EffectMusicController.Instance.
/// </summary>
public class EffectMusicController : MonoBehaviour {

	public static EffectMusicController Instance;

	void Awake () {
		Instance = this;
	}

	public void Play (AudioClip clip) {
		GetComponent<AudioSource>().PlayOneShot(clip);
	}
}
