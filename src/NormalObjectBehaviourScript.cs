/*
 * Registers a physics object's polygon collider with CollisionManager. It can also slide the
 * object back to a recorded point, freezing its physics while the tween runs.
 */
using UnityEngine;
using DG.Tweening;

[SelectionBase]
public class NormalObjectBehaviourScript : MonoBehaviour {

	Vector2 pushPoint;
	Rigidbody2D rb2d;
	PolygonCollider2D normalCollider;
	Collider2D pushCollider;

	void Awake() {
		normalCollider = GetComponent<PolygonCollider2D>();
		CollisionManager.normalCollidersList.Add(normalCollider);
	}
	
	// Use this for initialization
	void Start () {
		rb2d = GetComponent<Rigidbody2D>();
	}
	
	void SetPushPoint() {
		pushPoint = transform.position;
	}

	void Push(Collider2D col) {

		pushCollider = col;

		// A push while already kinematic only replaces pushCollider and does not restart the
		// tween.
		if (!rb2d.isKinematic) {
			rb2d.isKinematic = true;
			float dist = (pushPoint - (Vector2) transform.position).magnitude;
			// The object moves at 4 units per second, so a point 2 units away gives a 0.5 second
			// tween.
			float animDur = dist/4f;
			transform.DOMove(pushPoint, animDur).SetEase(Ease.Linear).OnComplete(PushTweenComplete);	
		}	
	}

	void PushTweenComplete() {

		if (pushCollider != null) {
			Physics2D.IgnoreCollision(normalCollider, pushCollider, false);
		}

		rb2d.isKinematic = false;
	}

	void StopPushing() {

		if (rb2d.isKinematic) {
			// DOKill(false) stops the tween without completing it, so PushTweenComplete does not
			// run and the collision with pushCollider is not restored here.
			transform.DOKill(false);
			rb2d.isKinematic = false;
		}
		
	}


}
