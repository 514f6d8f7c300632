/*
 * Relays play and stop commands to the CustomPath on the same object. With invertedMode set, the
 * two swap, so play pauses the path and stop plays it.
 */
using UnityEngine;

public class LampTweenBehaviourScript : MonoBehaviour {

	Rigidbody2D rb2d;
	public bool invertedMode;

	CustomPath customPath;

	// Use this for initialization
	void Start () {
		rb2d = gameObject.GetComponent<Rigidbody2D>();
		customPath = GetComponent<CustomPath>();
	}

	void CommandPlay() {
		if (!invertedMode) {
			customPath.Play();
		}
		else {
			customPath.Pause();
		}
	}

	void CommandStop() {
		if (!invertedMode) {
			customPath.Pause();
		}
		else {
			customPath.Play();
		}
	}

}
