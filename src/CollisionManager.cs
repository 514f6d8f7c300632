using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps normal colliders, the hero's among them, from meeting the full shadow copies, so normal
/// things meet only the cut shape of a shadow object.
/// </summary>
public class CollisionManager : MonoBehaviour {

	public static List<Collider2D> normalCollidersList = new List<Collider2D>();
	public static List<Collider2D> shadowCollidersList = new List<Collider2D>();

	int normalsDone;
	int shadowsDone;
	Collider2D heroCollider;

	void Start () {
		IgnoreShadowCollisions();
	}

	// Colliders listed later, such as a lamp arriving with the hero, get the same.
	void FixedUpdate () {
		IgnoreShadowCollisions();
	}

	void IgnoreShadowCollisions () {
		if (heroCollider != HeroBehaviourScript.heroCollider) {
			heroCollider = HeroBehaviourScript.heroCollider;
			IgnoreShadows(heroCollider);
		}
		for (; normalsDone < normalCollidersList.Count; normalsDone++) {
			IgnoreShadows(normalCollidersList[normalsDone]);
		}
		for (; shadowsDone < shadowCollidersList.Count; shadowsDone++) {
			IgnoreNormals(shadowCollidersList[shadowsDone]);
		}
	}

	static void IgnoreShadows (Collider2D normal) {
		for (int s = 0; s < shadowCollidersList.Count; s++) {
			if (normal && shadowCollidersList[s]) {
				Physics2D.IgnoreCollision(normal, shadowCollidersList[s]);
			}
		}
	}

	static void IgnoreNormals (Collider2D shadow) {
		if (!shadow) {
			return;
		}
		if (HeroBehaviourScript.heroCollider) {
			Physics2D.IgnoreCollision(shadow, HeroBehaviourScript.heroCollider);
		}
		foreach (Collider2D normal in normalCollidersList) {
			if (normal) {
				Physics2D.IgnoreCollision(normal, shadow);
			}
		}
	}

	/// <summary>
	/// A bullet's collider counts as a shadow one: no normal collider meets it.
	/// </summary>
	public static void AddShadowBullet (Collider2D bulletCollider) {
		shadowCollidersList.Add(bulletCollider);
		IgnoreNormals(bulletCollider);
	}
}
