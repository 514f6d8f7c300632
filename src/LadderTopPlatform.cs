/*
 * Lets the hero drop through a platform. While the Player-tagged object rests on it with Vertical
 * below -0.3, collision with the static hero collider is ignored, and a coroutine restores it half
 * a second later.
 */
using UnityEngine;
using System.Collections;

public class LadderTopPlatform : MonoBehaviour {

	private PolygonCollider2D col;

	// Use this for initialization
	void Awake () {
		col = GetComponent<PolygonCollider2D>();
	}
	
	void OnCollisionStay2D(Collision2D hit) {
		if (hit.gameObject.tag == "Player" && Input.GetAxis("Vertical") < -0.3f) {
			Physics2D.IgnoreCollision(col, HeroBehaviourScript.heroCollider, true);
			StartCoroutine(EnableCollision());
		}
	}

	public IEnumerator EnableCollision() {
		yield return new WaitForSeconds(0.5f);
		Physics2D.IgnoreCollision(col, HeroBehaviourScript.heroCollider, false);
	}
}
