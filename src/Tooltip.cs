/*
 * Fades a tooltip's meshes in when the player enters the trigger and out when the player leaves;
 * the meshes start fully transparent. Showing is gated by the global showTooltips flag, a
 * referenced Switch or portal being on, or a PowerBrick's canActivate. When checkObjectInArea
 * names a tag, showing also needs an object with that tag inside the trigger. isOneshot or a press
 * of oneshotOnButton clears canActivate and stops further showing, though a tagged object entering
 * sets it back.
 */
using UnityEngine;
using DG.Tweening;

public class Tooltip : MonoBehaviour
{
	public Transform tooltip;
	public bool isOneshot;
	public string oneshotOnButton;
	public Transform checkSwitch;
	public Transform checkPortal;
	public Transform checkPowerBrick;
	public string checkObjectInArea;

	bool isObjectInArea;
	bool canActivate = true;
	Switch switchComponent;
	PortalBehaviourScript portalComponent;
    PowerBrick powerbrickComponent;
    MeshRenderer[] meshes;

	void Awake ()
	{
		meshes = tooltip.GetComponentsInChildren<MeshRenderer> ();
	}

	void Start ()
	{
		foreach (MeshRenderer mesh in meshes) {
			// Alpha is zeroed on each mesh's material so the first ShowTooltip fades in from
			// invisible.
			Color tmp = mesh.material.color;
			mesh.material.color = new Color (tmp.r, tmp.g, tmp.b, 0f);
		}

		if (checkSwitch) {
			switchComponent = checkSwitch.GetComponent<Switch> ();
		}

        if (checkPortal) {
            portalComponent = checkPortal.GetComponent<PortalBehaviourScript> ();
        }
        if (checkPowerBrick) {
            powerbrickComponent = checkPowerBrick.GetComponent<PowerBrick> ();
        }

        //If true, show only if object is in area
        if (!string.IsNullOrEmpty(checkObjectInArea)) {
			isObjectInArea = false;
			canActivate = false;
        }
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		//This one work no matter if tooltips occupation is active
		if(!string.IsNullOrEmpty(checkObjectInArea) && other.CompareTag(checkObjectInArea))
        {
			isObjectInArea = true;
			canActivate = true;
        }
		
		if (GameManager.gameManager.showTooltips && other.CompareTag ("Player") && canActivate) {

			// Each gate uses the component cached in Start from the referenced object.
			if (checkSwitch && !switchComponent.isOn) {
				return;
			}

			if (checkPortal && !portalComponent.isOn) {
				return;
			}

            if (checkPowerBrick && !powerbrickComponent.canActivate)
            {
                return;
            }

            ShowTooltip ();
		}
	}

	public void ShowTooltip ()
	{
		Sequence seq = DOTween.Sequence ();

		for (int i = 0; i < meshes.Length; i++) {
			// All fades are inserted at time 0, so every mesh fades together over 0.3s.
			seq.Insert (0f, meshes [i].material.DOFade (1f, 0.3f).SetEase (Ease.Linear));
		}
	}

	void OnTriggerExit2D (Collider2D other)
	{
		//This one work no matter if tooltips occupation is active
		if (!string.IsNullOrEmpty(checkObjectInArea) && other.CompareTag(checkObjectInArea))
		{
			isObjectInArea = false;
			canActivate = false;
		}

        if (other.CompareTag ("Player")) {
			HideTooltip ();
		}
	}

	public void HideTooltip ()
	{
		Sequence seq = DOTween.Sequence ();

		for (int i = 0; i < meshes.Length; i++) {
			seq.Insert (0f, meshes [i].material.DOFade (0f, 0.3f).SetEase (Ease.Linear));
		}
			
		if (isOneshot) {
			canActivate = false;
		}
	}

	void OnTriggerStay2D (Collider2D other)
	{
		// An empty oneshotOnButton skips the button check.
		if (canActivate && oneshotOnButton.Length > 0) {
			if (Input.GetButton (oneshotOnButton)) {
				canActivate = false;
				HideTooltip ();
			}
		}
	}
}
