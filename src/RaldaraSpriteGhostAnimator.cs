/*
 * Fades a trail sprite by lowering its alpha by 0.008 every frame. A fully opaque sprite reaches
 * zero after 125 frames, so the fade rate depends on frame rate, not time.
 */
using UnityEngine;

public class RaldaraSpriteGhostAnimator : MonoBehaviour
{
    private SpriteRenderer ghostSpriteRenderer;

    bool useAlphaFade = true;
    float alphaFadeValue = 0.008f;

    // Start is called before the first frame update
    void Start()
    {
        ghostSpriteRenderer = this.GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (useAlphaFade)
        {
            ghostSpriteRenderer.color = new Color(ghostSpriteRenderer.color.r, ghostSpriteRenderer.color.g, ghostSpriteRenderer.color.b, ghostSpriteRenderer.color.a - alphaFadeValue);
        }
    }
}
