/*
 * Applies the same layer test as HeroGroundTrigger to one side of the hero. isColliding is true
 * while a Platforms, Normal Objects or Shadow Objects collider overlaps, and HeroBehaviourScript
 * blocks airborne movement toward that side.
 */
using UnityEngine;
using System.Linq;

public class HeroWallTrigger : MonoBehaviour {

	private PolygonCollider2D col;

	private int[] groundLayerNumbers;

	[HideInInspector]
	public bool isColliding;

	// Use this for initialization
	void Awake () {
		col = transform.GetComponent<PolygonCollider2D>();

		CollisionManager.normalCollidersList.Add(col);

		groundLayerNumbers = new int[]{LayerMask.NameToLayer("Platforms"), LayerMask.NameToLayer("Normal Objects"), LayerMask.NameToLayer("Shadow Objects")};
	}

	void OnTriggerEnter2D(Collider2D other) {
		if(groundLayerNumbers.Contains(other.gameObject.layer)) {
			isColliding = true;
		}
	}

	void OnTriggerStay2D(Collider2D other) {
		if(groundLayerNumbers.Contains(other.gameObject.layer)) {
			isColliding = true;
		}
	}
	
	/// <summary>
	/// One collider leaving clears the flag; the stay callback restores it while others remain.
	/// </summary>
	void OnTriggerExit2D(Collider2D other) {
		if(groundLayerNumbers.Contains(other.gameObject.layer)) {
			isColliding = false;
		}
	}
}
