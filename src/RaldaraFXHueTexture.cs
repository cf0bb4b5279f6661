/*
 * Changes a level's look in one of two ways: by swapping the sprite on a SpriteRenderer, or by
 * driving the _HueShift and _ShadeShift shader values toward per-level targets. ChangeHueToLevel
 * picks the mode. In shift mode it either applies the targets at once or lets Update step toward
 * them by 0.01 per frame until both match.
 */
using UnityEngine;

public class RaldaraFXHueTexture : MonoBehaviour
{
    private Material mat;

    [Header("settings for textures mode settings")]
    public bool useTexturesMode = true;
    public SpriteRenderer usedSpriteRenderer;
    public Sprite[] levelSpritesArray;

    [Header("settings for one texture mode settings")]
    [Range(-1, 1)]
    public float hueShift;
    [Range(-1, 1)]
    public float shadeShift;

    public float targetHue;
    public float targetShade;
    [SerializeField]
    public RaldaraFXHueValueElement[] levelsHueValues;

    public bool changeHueModeIsOn;
    public bool animateHueChange;

    void Awake()
    {
        // Reading Renderer.material gives this object its own material instance, so shift changes
        // don't reach other renderers sharing the asset.
        mat = GetComponent<Renderer>().material;
    }

    private void UpdateHueValue()
    {
        mat.SetVector("_HueShift", new Vector2(hueShift, hueShift));
        mat.SetVector("_ShadeShift", new Vector2(shadeShift, shadeShift));
    }

    void Update()
    {
        if (changeHueModeIsOn)
        {

            if (hueShift < targetHue)
            {
                hueShift += 0.01f;
            }

            if (hueShift > targetHue)
            {
                hueShift -= 0.01f;
            }

            if (shadeShift < targetShade)
            {
                shadeShift += 0.01f;
            }

            if (shadeShift > targetShade)
            {
                shadeShift -= 0.01f;
            }

            // Rounding keeps both values on the 0.01 grid so they can equal two-decimal targets
            // exactly. For example, hue moving from 0 toward 0.05 takes five frames, and then the
            // animation stops.
            hueShift = (float)System.Math.Round(hueShift, 2);
            shadeShift = (float)System.Math.Round(shadeShift, 2);

            if (Mathf.Abs(hueShift - targetHue) < 0.01f && Mathf.Abs(shadeShift - targetShade) < 0.01f)
            {
                hueShift = targetHue;
                shadeShift = targetShade;
                changeHueModeIsOn = false;
            }

            UpdateHueValue();
        }
    }

    public void ChangeHueToLevel(int levelID)
    {
        // Out-of-range ids fall back to level 0: here against the hue table in shift mode; in
        // sprite mode the sprite method checks its own array.
        if (!useTexturesMode && levelID >= levelsHueValues.Length)
        {
            levelID = 0;
        }

        if (useTexturesMode)
        {
            ChangeSpriteRendererSprite(levelID);
            return;
        }

        targetHue = levelsHueValues[levelID].hueShift;
        targetShade = levelsHueValues[levelID].shadeShift;

        if (animateHueChange)
        {
            changeHueModeIsOn = true;
        }
        else
        {
            hueShift = targetHue;
            shadeShift = targetShade;
            UpdateHueValue();
        }
    }

    private void ChangeSpriteRendererSprite(int targetSpriteID)
    {
        if (targetSpriteID >= levelSpritesArray.Length)
        {
            targetSpriteID = 0;
        }

        usedSpriteRenderer.sprite = levelSpritesArray[targetSpriteID];
    }

}

[System.Serializable]
public class RaldaraFXHueValueElement
{
    [Range(-1, 1)]
    [SerializeField]
    public float hueShift;
    [Range(-1, 1)]
    [SerializeField]
    public float shadeShift;
}
