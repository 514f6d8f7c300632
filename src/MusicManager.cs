/*
 * Exposes itself through a static field so other scripts can reach its ambient and music
 * AudioSources.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {

	public static MusicManager manager;

    [HideInInspector]
	public AudioSource audioAmbient;
    [HideInInspector]
    public AudioSource audioMusic;
    public float musicVolume = 1f;
	void Awake() {
		manager = GetComponent<MusicManager>();
		// Order matters: the first AudioSource on the object is ambient and the second is music,
		// so at least two are required.
		audioAmbient = GetComponents<AudioSource>()[0];
		audioMusic = GetComponents<AudioSource>()[1];
	}
}
