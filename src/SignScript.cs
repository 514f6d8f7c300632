/*
 * Tracks a sign's on/off state. Awake applies the initial state, and TurnOn and TurnOff act only
 * on a real change, firing the animator trigger and setting the optional circuit to 50 or 0.
 */
using UnityEngine;

public class SignScript : MonoBehaviour
{
	public bool isOn;
	public Transform circuit;

	Animator sign;

	void Awake ()
	{
		sign = GetComponent<Animator> ();
		sign.SetFloat ("speed", 0.5f);

		if (isOn) {
			sign.SetTrigger ("turnOn");
			if (circuit) {
				circuit.GetComponent<Circuit> ().SetActive (50);
			}
		}
	}

	public void TurnOn ()
	{
		if (!isOn) {
			sign.SetTrigger ("turnOnLoop");
			isOn = true;
			if (circuit) {
				circuit.GetComponent<Circuit> ().SetActive (50);
			}
		}

	}

	public void TurnOff ()
	{
		if (isOn) {
			sign.SetTrigger ("turnOff");
			isOn = false;
			if (circuit) {
				circuit.GetComponent<Circuit> ().SetActive (0);
			}
		}

	}
		
}
