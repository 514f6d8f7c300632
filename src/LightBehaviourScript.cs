using System.Collections.Generic;
using UnityEngine;
using ClipperLib;
using Path = System.Collections.Generic.List<ClipperLib.IntPoint>;
using Paths = System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>>;

/// <summary>
/// Registers a light's shape for clipping by PolygonClipManager, which reads its collider, outline,
/// renderer and world-space path on each pass.
/// </summary>
public class LightBehaviourScript : ColoredMesh {

	[HideInInspector]
	public List<IntPoint> path = new List<IntPoint>();
	[HideInInspector]
	public PolygonCollider2D col;
	[HideInInspector]
	public Vector2[] polygon;
	[HideInInspector]
	public MeshRenderer meshRenderer;
	[HideInInspector]
	public bool pathPrepared;

	public bool isOn;
	public bool disableClipping;

	
	void Awake () {

		// With clipping disabled, the collider keeps its inspector state and the light never joins
		// the clip list.
		if (!disableClipping) {
			GetComponent<PolygonCollider2D>().enabled = true;
			PolygonClipManager.lightScriptsList.Add(GetComponent<LightBehaviourScript>());
		}

		col = GetComponent<PolygonCollider2D>();
		// Only the collider's first path serves as the outline, in local space.
		polygon = col.GetPath(0);
		meshRenderer = GetComponent<MeshRenderer>();
	}
	
}
