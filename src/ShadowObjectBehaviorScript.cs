/*
 * Registers the object with PolygonClipManager and adds a second PolygonCollider2D that copies the
 * first collider's first path; this copy is registered with CollisionManager as the shadow
 * collider. With pushFromShadow, a third trigger collider of the same shape watches tagged
 * objects. An object entering from outside the normal collider is sent SetPushPoint. While it
 * stays, it is sent Push with the normal collider if its position lies inside that collider,
 * otherwise StopPushing.
 */
using System.Collections.Generic;
using System.Linq;
using ClipperLib;
using UnityEngine;

[SelectionBase]
public class ShadowObjectBehaviorScript : MonoBehaviour
{
    public bool pushFromShadow;
	public bool usedByEffector;
	[HideInInspector]
	public Vector2[] polygon;
	[HideInInspector]
	public bool  wasCutted;
	[HideInInspector]
	public PolygonCollider2D shadowCollider;
    [HideInInspector]
    public PolygonCollider2D normalCollider;
    [HideInInspector]
    public List<List<IntPoint>> originalPaths;
    [HideInInspector]
    public List<List<IntPoint>> cuttedPaths = new List<List<IntPoint>>();

    private PolygonCollider2D pushCollider;

    private string[] pushObjectTags =
    {
        "Player",
        "TVBox",
        "PlayerLamp",
        "NormalPhysicsObject"
    };

    private void Awake()
	{
        PolygonClipManager.shadowScriptsList.Add(GetComponent<ShadowObjectBehaviorScript>());
        normalCollider = GetComponent<PolygonCollider2D>();
		polygon = normalCollider.GetPath (0);
		// The new collider is read back by index, which assumes the object had exactly one
		// PolygonCollider2D before Awake.
		gameObject.AddComponent<PolygonCollider2D> ();
		shadowCollider = GetComponents<PolygonCollider2D> ()[1];
		shadowCollider.isTrigger = GetComponents<PolygonCollider2D> () [0].isTrigger;
		shadowCollider.SetPath (0, polygon);
		CollisionManager.shadowCollidersList.Add (shadowCollider);

        if (pushFromShadow)
        {
            gameObject.AddComponent<PolygonCollider2D>();
            pushCollider = GetComponents<PolygonCollider2D>()[2];
            pushCollider.isTrigger = true;
            pushCollider.SetPath(0, polygon);
            // Keeps the push trigger from interacting with the object's own two other colliders.
            Physics2D.IgnoreCollision(pushCollider, GetComponents<PolygonCollider2D>()[0]);
            Physics2D.IgnoreCollision(pushCollider, shadowCollider);
        }
		if (usedByEffector) {
            var platform = GetComponent<PlatformEffector2D>();
            if (platform)
            {
				// The flag is only copied when a PlatformEffector2D is present on the object.
				shadowCollider.usedByEffector = true;
            }
		}
	}

    private void OnTriggerEnter2D(Collider2D other)
    {
 
        if (pushFromShadow && pushObjectTags.Contains(other.gameObject.tag) && !normalCollider.OverlapPoint(other.transform.position))
        {
            other.gameObject.BroadcastMessage("SetPushPoint", SendMessageOptions.DontRequireReceiver);
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (pushFromShadow && pushObjectTags.Contains(other.gameObject.tag) ) {
            if (normalCollider.OverlapPoint(other.transform.position)) {
                // Sent without DontRequireReceiver, so the tagged object is expected to have a
                // Push receiver; otherwise Unity logs an error.
                other.gameObject.SendMessage("Push", normalCollider);
            }
            else {
                other.gameObject.SendMessage("StopPushing", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    
}
