/*
 * Passes ladder overlap from this child trigger to the parent's HeroBehaviourScript: objects
 * tagged Ladder or ShadowLadder call OnLadderEnter on enter and stay, and OnLadderExit on exit.
 */
using UnityEngine;

public class HeroLadderTrigger : MonoBehaviour {

	HeroBehaviourScript heroScript;

	private PolygonCollider2D col;

	// Use this for initialization
	void Awake () {
		heroScript = transform.parent.GetComponent<HeroBehaviourScript>();
		col = transform.GetComponent<PolygonCollider2D>();

		CollisionManager.normalCollidersList.Add(col);
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "Ladder" || other.tag == "ShadowLadder") {
			heroScript.OnLadderEnter();
		}
	}

	void OnTriggerStay2D(Collider2D other) {
		if (other.tag == "Ladder" || other.tag == "ShadowLadder") {
			heroScript.OnLadderEnter();
		}
	}
	
	void OnTriggerExit2D(Collider2D other) {
		// Where ladders overlap, leaving one does not end climbing while the collider still
		// touches the Ladders layer.
		if (col.IsTouchingLayers(LayerMask.GetMask(new string[] {"Ladders"}))) return;

		if (other.tag == "Ladder" || other.tag == "ShadowLadder") {
			heroScript.OnLadderExit();
		}
	}
}
