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
		
		// Matches the lights camera zoom to the main camera, when there is one, every frame,
		// including in edit mode.
		if (Camera.main) {
			lightsCamera.orthographicSize = Camera.main.orthographicSize;
		}
	}
}
