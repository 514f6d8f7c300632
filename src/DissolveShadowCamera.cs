using UnityEngine;

/// <summary>
/// Blends each frame with the previous result kept in a shared RenderTexture, so shapes leave a
/// fading trail.
/// </summary>
public class DissolveShadowCamera : MonoBehaviour
{
	public Material dissolveShadowMaterial, dissolveObjectMaterial;	//Custom materials
	public static RenderTexture renderTexture;		//Public RenderTexture that will contain line's history
	
	void Start ()
	{
		// Sized once at start, so a later change of screen size keeps the old texture size. The
		// texture of an earlier camera is released first.
		if (renderTexture) {
			renderTexture.Release();
		}
		renderTexture = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32);	//Create new RenderTexture with the screen resolution
		renderTexture.Create();
	}

	/// <summary>
	/// When this camera renders something, this function is also called allowing us to apply post-processing on the image
	/// </summary>
	/// <param name="source">RenderTexture container's containing this camera's image, aka camera's current image</param>
	/// <param name="destination">The RenderTexture container that will recieve our post-processed image</param>
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		dissolveShadowMaterial.SetTexture("_OldTex", renderTexture);						//Pass the history RenderTexture to the custom material
		Graphics.Blit(source, destination, dissolveShadowMaterial);							//Move the camera's source image to the destination while applying the custom material on it
		// The result is copied back as the history for the next frame and handed to the object
		// material.
		Graphics.Blit(destination, renderTexture);
		dissolveObjectMaterial.SetTexture("_DissolvePower", renderTexture);
	}
}
