/*
 * Registers this object's second PolygonCollider2D with CollisionManager as a shadow bullet.
 */
using UnityEngine;

public class ShadowBulletCollisionScript : MonoBehaviour {
	void Awake() {
		CollisionManager.AddShadowBullet (GetComponents<PolygonCollider2D>()[1]);
	}
}
