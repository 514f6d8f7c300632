/*
 * On Awake, fills the collider's height with clones of the ladder part, stacked upward from the
 * fourth point of the collider's first path and parented here, then replaces that path with a
 * rectangle as wide as the sprite.
 */
using UnityEngine;

public class AutoLadderScript : MonoBehaviour
{
	public Transform ladderPart;
	
	private void Awake()
	{
		float sizeY = GetComponent<PolygonCollider2D>().bounds.size.y;
		float sizeX = ladderPart.GetComponent<SpriteRenderer>().bounds.size.x;
		float spriteY = ladderPart.GetComponent<SpriteRenderer>().bounds.size.y;
		
		// Pieces overlap by 0.1: a height of 5 with a sprite height of 2 gives 3 pieces at offsets
		// 0, 1.9 and 3.8, and the new collider is 4 × 1.9 = 7.6 tall.
		int ladderParts = Mathf.CeilToInt(sizeY/spriteY);
		Vector2 corner = GetComponent<PolygonCollider2D>().GetPath(0)[3];
		Vector2 point = transform.TransformPoint(corner);
		for(int i = 0; i < ladderParts; i++)
		{
			Transform ladderPartClone = Instantiate(ladderPart, new Vector3(point.x, point.y + i*(spriteY - 0.1f) , 0), Quaternion.identity) as Transform;
			ladderPartClone.parent = transform;
		}
		
		Vector2[] points = new Vector2[4];
		points[0] = new Vector2(corner.x, corner.y + (ladderParts + 1)*(spriteY - 0.1f));
		points[1] = new Vector2(corner.x + sizeX, corner.y + (ladderParts + 1)*(spriteY - 0.1f));
		points[2] = new Vector2(corner.x + sizeX, corner.y);
		points[3] = new Vector2(corner.x, corner.y);
		GetComponent<PolygonCollider2D>().SetPath(0, points);
	}
}
