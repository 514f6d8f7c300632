/*
 * Plays this object's AudioSource when it hits a Platforms-layer collider faster than 3 units/s,
 * unless the sound is already playing.
 */
using UnityEngine;

public class BoxSound : MonoBehaviour {
    
    AudioSource audioSource;

    void Awake() {
        audioSource = GetComponent<AudioSource>();
    }


    void OnCollisionEnter2D(Collision2D collision) {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Platforms"))
        {
            if (!audioSource.isPlaying) { 
                if (collision.relativeVelocity.magnitude > 3f)
                {
                    audioSource.Play();
                }
            }
        }
    }
}
