/*
 * Scrolls the main texture of a renderer by aniDirection units per second. For a direction of
 * (0.5, 0), the offset reaches x = 1 after two seconds.
 */
using UnityEngine;

public class TextureOffsetAnimation : MonoBehaviour
{
    public Renderer targetRenderer;
    public Vector2 aniDirection;

    private Material mat;
    private Vector2 offset = Vector2.zero;

    private void Start()
    {
        if (targetRenderer != null)
        {
            // Renderer.material gives this renderer its own material instance, so other renderers
            // sharing the asset do not scroll.
            mat = targetRenderer.material;
        }
    }

    private void Update()
    {
        if(mat != null)
        {
            offset += aniDirection * Time.deltaTime;
            mat.SetTextureOffset("_MainTex", offset);
        }
    }
}
