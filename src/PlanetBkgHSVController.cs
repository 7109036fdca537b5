using UnityEngine;

/// <summary>
/// Colours every child sprite of a background planet with one hue, saturation and value.
/// </summary>
public class PlanetBkgHSVController : MonoBehaviour {
    public void SetHSV(float h, float s, float v)
    {
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
        for(int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].color = Color.HSVToRGB(h, s, v);
        }
    }
}
