/*
 * Shows a TV as on or off with animation frame 1 or 0 and the lamp renderer. Pressing joystick
 * button 1 while its collider touches the hero's collider flips the state.
 */
using UnityEngine;

[SelectionBase]
public class TVBoxBehaviourScript : MonoBehaviour {

	public bool isOn;

	private SVGImporter.SVGFrameAnimator tvFrameAnimator;
	private MeshRenderer lampLight;

	private void Awake()
	{
		tvFrameAnimator = transform.GetChild(1).GetComponent<SVGImporter.SVGFrameAnimator>();
		lampLight = transform.GetChild(2).GetComponent<MeshRenderer>();
		updateTVStatus();
	}

	void updateTVStatus()
	{
		if (isOn)
			tvFrameAnimator.frameIndex = 1;
		else
			tvFrameAnimator.frameIndex = 0;

		lampLight.enabled = isOn;
	}

	private void Update()
	{
		var polygonCollider = GetComponent<PolygonCollider2D>();
		if (Input.GetKeyDown(KeyCode.Joystick1Button1)
			&& polygonCollider.IsTouching(HeroBehaviourScript.heroCollider))
		{
			isOn = !isOn;
			updateTVStatus();
		}
	}
}
