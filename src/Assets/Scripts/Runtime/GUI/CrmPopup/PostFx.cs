/*
 * Blits each rendered camera image through Mat as a post effect.
 */
using UnityEngine;

public class PostFx : MonoBehaviour
{
    public Material Mat;

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, Mat);
    }
}
