/*
 * Shows a lamp as on or off. It toggles the light renderer on child 1 and sets the animator on
 * child 0 to frame 1 for on or frame 0 for off.
 */
using UnityEngine;
using SVGImporter;

public class LamppostLampBehaviourScript : MonoBehaviour {

	public bool isOn;
	MeshRenderer lampLight;
	SVGFrameAnimator lampFrameAnimator;

	// Use this for initialization
	void Awake () {

		lampFrameAnimator = transform.GetChild(0).GetComponent<SVGFrameAnimator>();
		lampLight = transform.GetChild(1).GetComponent<MeshRenderer>();

		// isOn only sets the starting look; CommandOn and CommandOff never change it.
		if (isOn) {
			lampLight.enabled = true;
			lampFrameAnimator.frameIndex = 1;
		}
		else {
			lampLight.enabled = false;
			lampFrameAnimator.frameIndex = 0;
		}
	}

	void CommandOn() {
		lampLight.enabled = true;
		lampFrameAnimator.frameIndex = 1;
	}

	void CommandOff() {
		lampLight.enabled = false;
		lampFrameAnimator.frameIndex = 0;
	}

	void disableLight() {
		lampLight.enabled = false;
	}

}
