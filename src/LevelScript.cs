/*
 * Prepares a freshly loaded level. When saveLevel is set it first restores saved state, then
 * brings the hero in through the start portal chosen by GameManager.startPortalNumber.
 */
using UnityEngine;

public class LevelScript : MonoBehaviour {

	public Transform[] startPortals;

	public bool heroHasBulb;
	public bool saveLevel;

	void Awake() {
		MusicManager.manager.audioAmbient.ignoreListenerPause = true;
	}

	// Use this for initialization
	void Start () {

		if (saveLevel) {
			// This runs before the hero arrives. DontRequireReceiver lets a level without a
			// LoadLevel method skip it silently.
			transform.gameObject.SendMessage("LoadLevel", SendMessageOptions.DontRequireReceiver);
		}

		if (startPortals.Length > 0) {
			Debug.Log("Spawning at portal: " + GameManager.startPortalNumber);
			// startPortalNumber must be a valid index into startPortals.
			startPortals[GameManager.startPortalNumber].GetComponent<PortalBehaviourScript>().DoReceive();
		}

		MenuUIBehaviour.canvas.worldCamera = Camera.main;
	}

}
