using UnityEngine;

/// <summary>
/// The darkness laid over a house: shadow alpha 0 is fully lit, 1 fully dark.
/// </summary>
public class LightingPostProcess : MonoBehaviour
{
    public float shadowAlpha;

    public float GetShadowAlpha()
    {
        return shadowAlpha;
    }

    public void SetShadowAlpha(float alpha)
    {
        shadowAlpha = alpha;
    }
}
