using UnityEngine;

/// <summary>
/// Shows the shape of this object's PolygonCollider2D as a mesh of one colour, the light colour by
/// default.
/// </summary>
public class ColoredMesh : MonoBehaviour {

	public Color32 meshColor = GameManager.lightColor;

	void Start () {
		GameManager.DrawColoredMeshFromPolygonCollider2D(GetComponent<PolygonCollider2D>(), GetComponent<MeshFilter>(), meshColor);
	}
}
