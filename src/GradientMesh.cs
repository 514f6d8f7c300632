/*
 * Builds a mesh from this object's polygon collider and colors it as a vertical two-color
 * gradient, optionally keeping the collider active for physics.
 */
using UnityEngine;

public class GradientMesh : MonoBehaviour {

	public Color32 meshColor1;
	public Color32 meshColor2;
	public bool enablePhysics;

	void Awake(){
		// Only collisions are switched off. DrawMesh still reads the disabled collider's points.
		GetComponent<PolygonCollider2D>().enabled = enablePhysics;
	}

	public void DrawMesh(){
		GameManager.DrawMeshFromPolygonCollider2D(GetComponent<PolygonCollider2D>(), GetComponent<MeshFilter>());
	}

	public void UpdateColor(){
		// Recolors whatever mesh the filter holds, so DrawMesh must run first for the colors to
		// follow the collider shape.
		GameManager.ChangeColoredMeshColor(GetComponent<MeshFilter>(), meshColor1, meshColor2);
	}
}
