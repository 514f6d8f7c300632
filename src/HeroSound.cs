using UnityEngine;

public class HeroSound : MonoBehaviour {

    AudioSource audioSource;
    bool isRandomised;
    // Use this for initialization
    void Awake () {
        audioSource = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Checked every frame. The sound is muted while airborne but keeps playing, so landing
		// resumes it.
		audioSource.mute = !HeroBehaviourScript.heroScript.grounded;
	}
}
