using UnityEngine;

/// <summary>
/// The title scene's start: localization, then the save (which applies its language), then the
/// achievement backend.
/// </summary>
public class Startup : MonoBehaviour
{
    public GameLocalization.Fonts Fonts;

    void Awake()
    {
        GameLocalization.Initialize(Fonts);
        Save.Instance.Initialize();
        _ = AchievementManager.Instance;
    }
}
