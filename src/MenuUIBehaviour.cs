using UnityEngine;

public class MenuUIBehaviour : MonoBehaviour {

	public static MenuUIBehaviour menu;
	public static Canvas canvas;
	public static AudioSource audioSource;

	void Awake () {

		DontDestroyOnLoad(transform);
		// The first instance becomes the persistent menu. Later duplicates remove their whole
		// object.
		if(menu == null) {
			menu = this;
			canvas = GetComponent<Canvas>();
			audioSource = GetComponent<AudioSource>();
			// Menu sounds keep playing while the AudioListener is paused.
			audioSource.ignoreListenerPause = true;
		}
		else {
			Destroy(gameObject);
		}
	}

}
