using UnityEngine;

/// <summary>
/// A full-screen overlay of one colour, drawn in OnGUI, that fades after a delay and then calls back
/// once.
/// </summary>
public class CameraFade : MonoBehaviour {

	Color fadeColor;
	bool isFadeIn;
	float duration;
	float delay;
	System.Action onFinished;
	float timer;

	/// <summary>
	/// isFadeIn false goes from clear to opaque, true from opaque to clear.
	/// </summary>
	public static void StartAlphaFade (Color color, bool isFadeIn, float duration, float delay, System.Action onFinished) {
		CameraFade fade = new GameObject("CameraFade").AddComponent<CameraFade>();
		fade.fadeColor = color;
		fade.isFadeIn = isFadeIn;
		fade.duration = duration;
		fade.delay = delay;
		fade.onFinished = onFinished;
	}

	float Progress () {
		return duration > 0 ? Mathf.Clamp01((timer - delay) / duration) : 1f;
	}

	void Update () {
		timer += Time.deltaTime;
		if (timer >= delay + duration && onFinished != null) {
			System.Action finished = onFinished;
			onFinished = null;
			finished();
			Destroy(gameObject);
		}
	}

	void OnGUI () {
		float alpha = isFadeIn ? 1f - Progress() : Progress();
		GUI.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, fadeColor.a * alpha);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
	}
}
