/*
 * Moves a platform along its CustomPath on on and off commands. It also briefly lets physics
 * objects pass through when they press into it fast enough.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlatformBehavior : MonoBehaviour {

	Rigidbody2D rb2d;
	PolygonCollider2D col;

	CustomPath customPath;

	// Use this for initialization
	void Start () {
		rb2d = GetComponent<Rigidbody2D>();
		col = GetComponent<PolygonCollider2D>();

		customPath = GetComponent<CustomPath>();
	}

	void CommandOn() {
		customPath.Play();
	}

	void CommandOff() {
		customPath.Pause();
	}

	void OnCollisionStay2D(Collision2D collision) {
		
		if (collision.enabled) {

			if (collision.gameObject.CompareTag("NormalPhysicsObject")) {

				// Finds the largest component of the relative velocity along any contact normal.
				// Because it starts from 0, negative values never count.
				float maxMagnitude = 0;

				for (int i = 0; i < collision.contacts.Length; i++) {
					float m = Vector3.Dot(collision.contacts[i].normal, collision.relativeVelocity);
					if (maxMagnitude < m) {
						maxMagnitude = m;
					}
				}
				
				if (Mathf.Abs(maxMagnitude) > 0.01f) {
					Debug.Log(maxMagnitude);
				}

				// For a normal of (0,1) and a relative velocity of (0,0.5) the value is 0.5, above
				// 0.1. Collisions between that object and the platform are then ignored for 0.5
				// seconds and restored afterwards.
				if (maxMagnitude > 0.1f) {
					Physics2D.IgnoreCollision(collision.collider, col);
					StartCoroutine(RestoreCollision(0.5f, collision.collider));
				}
				
			}
		}

	}

	IEnumerator RestoreCollision(float time, Collider2D c) {
		yield return new WaitForSeconds(time);
		Physics2D.IgnoreCollision(c, col, false);
	}
	
}
