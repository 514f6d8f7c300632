/*
 * Each frame while limitAngle is set, clamps the Rigidbody2D rotation into [minAngle, maxAngle];
 * for example, 50 with maxAngle 40 becomes 40.
 */
using UnityEngine;

public class SearchlightScript : MonoBehaviour {

	public float minAngle;
	public float maxAngle;

	public bool limitAngle;

	Rigidbody2D rb2d;

	void Awake () {
		rb2d = GetComponent<Rigidbody2D> ();
	}

	// Update is called once per frame
	void Update () {
		if (limitAngle) {
			if (rb2d.rotation > maxAngle) {
				rb2d.rotation = maxAngle;
			}

			if (rb2d.rotation < minAngle) {
				rb2d.rotation = minAngle;
			}
		}
	}
}
