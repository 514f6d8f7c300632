/*
 * Replaces this camera's output with the DissolveShadowCamera render texture and ignores its own
 * source image.
 */
using UnityEngine;

public class TestRenderDissolveCamera : MonoBehaviour {

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(DissolveShadowCamera.renderTexture, destination);
    }
}
