/*
 * Each Awake replaces the shared static light list with an empty one.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightsManager : MonoBehaviour {

	public static List<GameObject> lightsList;

	// Use this for initialization
	void Awake () {
		lightsList = new List<GameObject>();
	}
}
