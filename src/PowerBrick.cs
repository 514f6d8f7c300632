/*
 * Spends collected crystals to power a target. While the player is inside the trigger, sign
 * borders light up for the crystals held, and canActivate records whether enough are held. TurnOn
 * subtracts the cost and flies a crystal copy from the hero to each sign, starting them 0.2s
 * apart. When the tween sequence ends, CrystalSequenceComplete sends the command to the target,
 * lights the signs and circuit, and plays a sound. A brick that starts on does the same lighting
 * in Start without spending crystals.
 */
using UnityEngine;
using DG.Tweening;

[SelectionBase]
public class PowerBrick : MonoBehaviour
{
	public Transform target;
	public string command;
	public bool isOn;
	public bool canActivate;
	public Transform circuit;

	int crystalNumber;
	Animator[] signs;

	Tooltip tooltipComponent;
	public AudioClip audioGive;
	public AudioClip audioTurnOn;
	AudioSource audioSource;

    void Awake ()
	{
		// The cost equals the number of Animators under the first child, one per crystal slot.
		signs = transform.GetChild (0).GetComponentsInChildren<Animator> ();
		crystalNumber = signs.Length;
		tooltipComponent = GetComponent<Tooltip> ();
		audioSource = GetComponent<AudioSource> ();
	}

	void Start ()
	{
		//if is already on turn it on
		if (isOn) {
			foreach (Animator sign in signs) {
				sign.SetTrigger ("turnOn");
			}

			if (circuit) {
				circuit.GetComponent<Circuit> ().SetActive (50);
			}

			target.SendMessage (command);
		}
			
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if (other.tag == "Player" && !isOn) {

			// Example: with 2 crystals held and 3 signs, the borders of signs 0 and 1 light and
			// canActivate becomes false.
			int limit = Mathf.Min (GameManager.crystalsCollected, signs.Length);

			for (int i = 0; i < limit; i++) {
				signs [i].SetBool ("turnOnBorder", true);
			}

			if (GameManager.crystalsCollected >= crystalNumber) {
				canActivate = true;
			} else {
				canActivate = false;
			}
		}
	}

	void OnTriggerExit2D (Collider2D other) {
		if (other.tag == "Player" && !isOn) {
			foreach (Animator sign in signs) {
					sign.SetBool ("turnOnBorder", false);
			}
		}
	}

	public void TurnOn() {
		if (!isOn && GameManager.crystalsCollected >= crystalNumber) {
			isOn = true;
			GameManager.crystalsCollected -= crystalNumber;
			Debug.Log ("Crystals: " + GameManager.crystalsCollected);

			Sequence seq = DOTween.Sequence ();
			float delay = 0f;

			foreach (Animator sign in signs) {
				
				Transform crystalTween = Instantiate (GameManager.gameManager.collectablePrefab);
				// The copy's collider is disabled so it takes no part in physics while it flies.
				crystalTween.GetComponent<PolygonCollider2D>().enabled = false;
				crystalTween.position = HeroBehaviourScript.hero.transform.position;
				// Parenting under the sign lets CrystalSequenceComplete find the copy as the
				// sign's first child and destroy it.
				crystalTween.SetParent (sign.transform);
				seq.Insert (delay, crystalTween.DOMove (sign.transform.position, 1f));
				delay += 0.2f;
			}

			seq.OnComplete (() => CrystalSequenceComplete(true));


			if (tooltipComponent) {
				tooltipComponent.HideTooltip ();
			}

			if (audioSource) {
				audioSource.PlayOneShot (audioGive);
			}
		}
	}

	public void CrystalSequenceComplete(bool fromTween = false) {
		isOn = true;
		target.SendMessage (command);

		foreach (Animator sign in signs) {
			//Remove existing crystal
			if (sign.transform.childCount > 0) {
				Destroy (sign.transform.GetChild (0).gameObject);
			}
				
			sign.SetTrigger ("turnOn");
		}
			
		if (circuit) {
			circuit.GetComponent<Circuit> ().SetActive (50);
		}

		if (fromTween && audioSource) {
			audioSource.PlayOneShot (audioTurnOn);
		}

	}
}
