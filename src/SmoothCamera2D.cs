/*
 * Follows a target in LateUpdate. It takes the world offset from the view centre to the target and
 * ignores any axis whose offset is under treshold. When an axis is locked, it clamps that axis so
 * the orthographic view stays within the bounds. It then eases toward the result with SmoothDamp,
 * capped at speed 5. The bounds come from a PolygonCollider2D on the lock area, or collapse to one
 * point in LockPositionXY.
 */
using UnityEngine;

public class SmoothCamera2D : MonoBehaviour
{
	public Transform target;
	public float dampTime = 0.15f;
	public float treshold = 0.1f;

	bool isXLocked;
	bool isYLocked;

	Vector3 velocity = Vector3.zero;
	Camera cam;
	Bounds cameraBounds;

    void Awake()
	{
		cam = GetComponent<Camera> ();
	}

	void LateUpdate()
	{
		if (target)
		{
			// Full view height and width in world units; for example, orthographicSize 5 at a 16:9
			// aspect gives 10 by about 17.8.
			float vertExtent = 2f * cam.orthographicSize;
			float horzExtent = vertExtent * cam.aspect;

			var position = cam.WorldToViewportPoint (target.position);

			// Using the target's viewport depth puts the centre point on the target's plane, so
			// distance is the exact offset the camera must move.
			Vector3 distance = target.position - cam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, position.z));
			Vector3 finalPos = transform.position + distance;

			if (Mathf.Abs (distance.x) < treshold) {
				finalPos.x = transform.position.x;
			}

			if (Mathf.Abs (distance.y) < treshold) {
				finalPos.y = transform.position.y;
			}

			if (isXLocked) {
				//Min x
				if (finalPos.x - horzExtent / 2f < cameraBounds.min.x) {
					finalPos.x = cameraBounds.min.x + horzExtent / 2f;
				}
				//Max x
				if (finalPos.x + horzExtent / 2f > cameraBounds.max.x) {
					finalPos.x = cameraBounds.max.x - horzExtent / 2f;
				}
				//If size is larger, than just center
				if (cameraBounds.size.x < horzExtent) {
					finalPos.x = (cameraBounds.min.x + cameraBounds.max.x) / 2f;
				}
			}

			if (isYLocked) {
				if (finalPos.y - vertExtent / 2f < cameraBounds.min.y) {
					finalPos.y = cameraBounds.min.y + vertExtent / 2f;
				}

				if (finalPos.y + vertExtent / 2f > cameraBounds.max.y) {
					finalPos.y = cameraBounds.max.y - vertExtent / 2f;
				}
				//If size is larger, than just center
				if (cameraBounds.size.y < vertExtent) {
					finalPos.y = (cameraBounds.min.y + cameraBounds.max.y) / 2f;
				}
			}
				
			
			transform.position = Vector3.SmoothDamp(transform.position, finalPos, ref velocity, dampTime, 5f);
		}
	}

	void FreeX() {
		isXLocked = false;
	}

	void FreeY() {
        isYLocked = false;
	}

	void FreeXY() {
		isXLocked = false;
		isYLocked = false;
	}

	void LockX(Transform lockArea) {
		setBounds (lockArea);
		isXLocked = true;
	}

	void LockY(Transform lockArea) {
		setBounds (lockArea);
		isYLocked = true;
	}

	void LockXY(Transform lockArea) {
		setBounds (lockArea);
		isXLocked = true;
		isYLocked = true;
	}

	void LockPositionXY(Vector2 pos) {
		isXLocked = true;
		isYLocked = true;
		// Zero-size bounds make the size checks always centre the camera on pos.
		cameraBounds.SetMinMax (pos, pos);
    }

	void setBounds(Transform lockArea) {
		cameraBounds = lockArea.GetComponent<PolygonCollider2D> ().bounds;
    }
}
