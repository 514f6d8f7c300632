/*
 * Cuts each registered shadow's collider by the lights overlapping it, about every 0.03 seconds.
 * Each pass clears the shadows' cut flags and converts outlines to scaled integer world paths. It
 * subtracts each light from every shadow it overlaps with Clipper, then writes the remaining
 * pieces back into each shadow's normalCollider in local space. A shadow touched by no light gets
 * its full outline back.
 */
using System.Collections.Generic;
using UnityEngine;
using ClipperLib;
using Path = System.Collections.Generic.List<ClipperLib.IntPoint>;
using Paths = System.Collections.Generic.List<System.Collections.Generic.List<ClipperLib.IntPoint>>;

public class PolygonClipManager : MonoBehaviour {

    Clipper clipper;
    /// <summary>
    /// This is the scale between world units and Clipper's integer points. For example, x = 1.25
    /// becomes 1250 and comes back as 1250 / 1000 = 1.25.
    /// </summary>
    float k = 1000;

	[HideInInspector]
	public static List<ShadowObjectBehaviorScript> shadowScriptsList = new List<ShadowObjectBehaviorScript>();
	[HideInInspector]
	public static List<LightBehaviourScript> lightScriptsList = new List<LightBehaviourScript>();

	/// <summary>
	/// Swaps both lists for new empty ones, dropping every earlier registration.
	/// </summary>
	public static void Reset() {
		lightScriptsList = new List<LightBehaviourScript>();
		shadowScriptsList = new List<ShadowObjectBehaviorScript>();
	}

    void Awake() {
        clipper = new Clipper(0);

		// Starts at once and repeats every 0.03 seconds.
		InvokeRepeating("ClipShadowObjects", 0f, 0.03f);
    }

	int num;
	List<IntPoint> p;
	IntPoint ip;
	List<IntPoint> shadowPath;
	Vector3 pnt;
	Vector2[] shadowPolygon;
	Vector2[] lightPolygon;
	Vector2[][] pointsArray;
	ShadowObjectBehaviorScript shadowScript;
	LightBehaviourScript lightScript;

	void ClipShadowObjects () {

		for (int s = 0; s < shadowScriptsList.Count; s++) {

			shadowScript = shadowScriptsList[s];

			if (shadowScript != null) {
				shadowScriptsList[s].wasCutted = false;
			}
			else {
				// Destroyed shadow objects compare equal to null and are dropped; s-- keeps the
				// following entry from being skipped.
				shadowScriptsList.Remove(shadowScript);
				s--;
			}

		}

		for (int l = 0; l < lightScriptsList.Count; l++) {
			
			lightScript = lightScriptsList[l];

			// While pathPrepared is false, the light's world path is rebuilt from its local
			// outline at each overlapping shadow.
			lightScript.pathPrepared = false;

			for (int s = 0; s < shadowScriptsList.Count; s++) {

				shadowScript = shadowScriptsList[s];

				if (shadowScript == null)
					continue;

				if (lightScript.col == null || shadowScript.shadowCollider == null)
					continue;

				if (lightScript.col.bounds.Intersects(shadowScript.shadowCollider.bounds)) {

					if (!lightScript.pathPrepared) {
					
						lightScript.path.Clear();
						
						lightPolygon = lightScript.polygon;
		
						for (int i = 0; i < lightPolygon.Length; i++) {
							pnt = lightScript.transform.TransformPoint(lightPolygon[i]);
							lightScript.path.Add(new IntPoint(pnt.x * k, pnt.y * k));
						}
					
					}

					// The first overlapping light in a pass seeds cuttedPaths with the shadow's
					// full world outline; later lights keep cutting what remains.
					if (!shadowScript.wasCutted) {

						shadowScript.cuttedPaths.Clear();

						shadowPolygon = shadowScript.polygon;
						shadowPath = new List<IntPoint>();
						
						for (int i = 0; i < shadowPolygon.Length; i++) {
							pnt = shadowScript.transform.TransformPoint(shadowPolygon[i]);
							shadowPath.Add(new IntPoint(pnt.x * k, pnt.y * k));
						}

						shadowScript.cuttedPaths.Add(shadowPath);

					}

					// A light whose renderer is off still marks the shadow as handled, so the
					// shadow keeps its seeded, uncut outline instead of taking the reset branch
					// below.
					if (lightScript.meshRenderer.enabled) {
						ClipObject(lightScript.path, shadowScript.cuttedPaths);
						shadowScript.wasCutted = true;
					} else if (!shadowScript.wasCutted) {
						shadowScript.wasCutted = true;
					}

				}

			}

			

		}

		for (int s = 0; s < shadowScriptsList.Count; s++) {

			shadowScript = shadowScriptsList[s];

			if (shadowScript == null)
					continue;

			if (shadowScript.wasCutted) {

				num = shadowScript.cuttedPaths.Count;

				if (num > 0) {
			
					shadowScript.normalCollider.pathCount = num;
					pointsArray = new Vector2[num][];

					for (int i = 0; i < num; i++) {
						
						p = shadowScript.cuttedPaths[i];
						pointsArray[i] = new Vector2[p.Count];

						for (int j = 0; j < p.Count; j++) {
							ip = p[j];
							// Points go back from scaled integers to world units, then into the
							// shadow's local space for SetPath.
							pointsArray[i][j] = 	shadowScript.transform.InverseTransformPoint(new Vector2(ip.X / k, ip.Y / k));
						}

					}

					for (int i = 0; i < num; i++) {
						shadowScript.normalCollider.SetPath(i, pointsArray[i]);
					}
					
					shadowScript.normalCollider.enabled = true;

				}

				else if (num == 0) {
					// Nothing remains when the lights cover the whole shadow, so its collider is
					// turned off.
					shadowScript.normalCollider.enabled = false;
				}

			}

			else {

				// A shadow touched by no light gets its whole shape back and is re-enabled.
				shadowScript.normalCollider.pathCount = 1;
				shadowScript.normalCollider.SetPath(0, shadowScript.polygon);
				if (!shadowScript.normalCollider.enabled)
					shadowScript.normalCollider.enabled = true;
			}

		}

    }

    private void ClipObject(List<IntPoint> ltPath, List<List<IntPoint>> shPaths) {

        clipper.AddPath(ltPath, PolyType.ptClip, true);
        clipper.AddPaths(shPaths, PolyType.ptSubject, true);
        // Execute writes the difference into the same list that supplied the subject, leaving only
        // the shadow parts outside this light. Clear then empties the clipper for the next pair.
        clipper.Execute(ClipType.ctDifference, shPaths, PolyFillType.pftEvenOdd);
        clipper.Clear();
    }

}
