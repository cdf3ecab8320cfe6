using UnityEngine;

/// <summary>
/// A house's settings and gift count; GameManager.stageInfo points at it.
/// </summary>
public class StageInfo : MonoBehaviour
{
    public bool dark;
    public LightingPostProcess Lighting;
    /// <summary>
    /// Item key that counts as the house's bonus on the win screen when it was taken.
    /// </summary>
    public string BonusItem = "ITEM_NAME_COOKIES";
    int gifts;
    int delivered;

    public static void AddGift()
    {
        GameManager.GetStageInfo().gifts++;
    }

    public static void CollectGift()
    {
        GameManager.GetStageInfo().delivered++;
    }

    public static bool AllDelivered()
    {
        return GameManager.GetStageInfo().delivered >= GameManager.GetStageInfo().gifts;
    }

    /// <summary>
    /// Lights the whole room when the player is caught.
    /// </summary>
    public static void Lightup()
    {
        GameManager.GetStageInfo().Lighting.SetShadowAlpha(0f);
    }
}
