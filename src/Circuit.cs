using UnityEngine;

/// <summary>
/// Shows the current through the Animators under it, as the signs and switches show theirs.
/// </summary>
public class Circuit : MonoBehaviour {

	/// <summary>
	/// 50 for on, as switches, signs and power bricks send it, runs at half speed; 0 turns it off.
	/// </summary>
	public void SetActive (int power) {
		foreach (Animator animator in GetComponentsInChildren<Animator>()) {
			animator.SetFloat("speed", power / 100f);
			animator.SetTrigger(power > 0 ? "turnOn" : "turnOff");
		}
	}
}
