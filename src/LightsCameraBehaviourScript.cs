using UnityEngine;

[ExecuteInEditMode]
public class LightsCameraBehaviourScript : MonoBehaviour {

	public static Camera lightsCamera;

	void Awake () {
		lightsCamera = GetComponent<Camera>();
	}
	
	void Update () {
		
		if (Camera.main && !lightsCamera) {
			lightsCamera = GetComponent<Camera>();
		}
		
		// Matches the lights camera zoom to the main camera every frame, including in edit mode.
		lightsCamera.orthographicSize = Camera.main.orthographicSize;
	}
}
