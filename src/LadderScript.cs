/*
 * Fits a ladder's visuals to its polygon collider. UpdateLadders works out how many parts of
 * ladderPartHeight cover the collider's height, replaces all children with randomly picked part
 * prefabs stacked upward from one collider corner, then reshapes the collider to exactly that
 * stack. A ShadowObjectBehaviorScript component marks a shadow ladder, which gets only shadow
 * parts; a normal ladder gets one shadow part and one normal part per rung.
 */
using UnityEngine;

[SelectionBase]
public class LadderScript : MonoBehaviour {

	public Transform[] ladderPartShadow;
	public Transform[] ladderPartNormal;

	public float ladderPartWidth = 1.6f;

	public float ladderPartHeight = 0.6f;

	public float offsetX = 0.1f;

	// Use this for initialization
	void Start () {

	}

	public void UpdateLadders() {
		MonoBehaviour behaviour = GetComponent("ShadowObjectBehaviorScript") as MonoBehaviour;
		bool isShadowLadder = behaviour != null;
		// Store the current rotation
		Quaternion rotation = transform.rotation;
		// Rotation is cleared so the bounds and spawn points are measured unrotated, and it is
		// restored at the end.
		transform.rotation = Quaternion.identity;

		float space = 0;

		Bounds LadderBounds = GetComponent<PolygonCollider2D>().bounds;
		float height = LadderBounds.size.y;
		// The count is rounded up so the stack covers the collider. A height of 2.0 with parts of
		// 0.6 gives 3.33, so 4 parts are made and the collider becomes 2.4 tall.
		int number = Mathf.CeilToInt(height/(ladderPartHeight - space));
		
		// Path point 3 is used as the bottom-left corner, so the path needs at least four points.
		// The path written below keeps that corner at index 3, so repeated calls start from the
		// same place. GetPath gives collider-local points, and TransformPoint turns the result
		// into a world spawn position.
		Vector2 ladderWorldPosition = GetComponent<PolygonCollider2D>().GetPath(0)[3];
		// The spawn point is shifted left by offsetX, and the new path adds offsetX back, so the
		// collider's left edge does not move.
		ladderWorldPosition.x -= offsetX;
		Vector2 ladderLocalPosition = transform.TransformPoint(ladderWorldPosition);
		
		//delete ladder parts
		foreach (Transform ladderPart in transform) {
			// Destroy takes effect at the end of the frame, so the old parts are still children
			// while the new ones are added.
			Destroy(ladderPart.gameObject);
		}
		
		//create ladder parts
		for (int i = 0; i < number; i++) {
			// The same index is used for both arrays, so ladderPartNormal must be at least as long
			// as ladderPartShadow.
			int partNumber = Random.Range(0, ladderPartShadow.Length);
			Transform ladderNew;
			ladderNew = Instantiate(ladderPartShadow[partNumber], new Vector3(ladderLocalPosition.x, ladderLocalPosition.y + i * (ladderPartHeight - space), 0), Quaternion.identity) as Transform;
			ladderNew.parent = transform;

			if(!isShadowLadder) {
				ladderNew = Instantiate(ladderPartNormal[partNumber], new Vector3(ladderLocalPosition.x, ladderLocalPosition.y + i * (ladderPartHeight - space), 0), Quaternion.identity) as Transform;
				ladderNew.parent = transform;
			}
		}
		
		//recalculate the polygon collider size relatively to the number of ladder parts
		Vector2[] newPath = new Vector2[4];
		// The new collider spans from offsetX to ladderPartWidth horizontally and exactly number
		// parts vertically.
		newPath[0] = new Vector2(ladderWorldPosition.x + offsetX, ladderWorldPosition.y + number * (ladderPartHeight - space));
		newPath[1] = new Vector2(ladderWorldPosition.x + ladderPartWidth, ladderWorldPosition.y + number * (ladderPartHeight - space));
		newPath[2] = new Vector2(ladderWorldPosition.x + ladderPartWidth, ladderWorldPosition.y);
		newPath[3] = new Vector2(ladderWorldPosition.x + offsetX, ladderWorldPosition.y);
		GetComponent<PolygonCollider2D>().SetPath(0, newPath);

		// Restore to stored rotation
		transform.rotation = rotation;
	}
}
