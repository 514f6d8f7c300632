using UnityEngine;

/// <summary>
/// Shakes the camera by random offsets. Each offset is taken away again before the camera is moved by
/// anything else, so the shake ends where the camera would be unshaken.
/// </summary>
public class CameraShake : MonoBehaviour {

	float shakeAmount;
	float shakeTime;
	Vector3 shakeOffset;

	public void ShakeCamera (float amount, float duration) {
		shakeAmount = amount;
		shakeTime = duration;
	}

	void Update () {
		transform.position -= shakeOffset;
		shakeOffset = Vector3.zero;
	}

	// Runs after SmoothCamera2D's LateUpdate, as it is added after it.
	void LateUpdate () {
		if (shakeTime > 0) {
			shakeTime -= Time.deltaTime;
			shakeOffset = Random.insideUnitCircle * shakeAmount;
			transform.position += shakeOffset;
		}
	}
}
