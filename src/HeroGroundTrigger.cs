/*
 * Reports whether this trigger overlaps anything on the Platforms, Normal Objects or Shadow
 * Objects layers, through isColliding, which HeroBehaviourScript reads to set grounded. Awake also
 * registers the collider in CollisionManager.normalCollidersList.
 */
using UnityEngine;
using System.Linq;

public class HeroGroundTrigger : MonoBehaviour {

	[HideInInspector]
	public PolygonCollider2D col;

	private int[] groundLayerNumbers;

	[HideInInspector]
	public bool isColliding;
	
	// Use this for initialization
	void Awake () {
		col = GetComponent<PolygonCollider2D>();
		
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
	/// Any qualifying collider leaving clears the flag even if another still overlaps;
	/// OnTriggerStay2D sets it again on the next step.
	/// </summary>
	void OnTriggerExit2D(Collider2D other) {
		if(groundLayerNumbers.Contains(other.gameObject.layer)) {
			isColliding = false;
		}
	}
}
