/// <summary>
/// Achievement backend, made on first use: Steam's where Steam is running, else one that does
/// nothing.
/// </summary>
public abstract class AchievementManager
{
    /// <summary>
    /// The Steam backend sends each as its value plus one, so the order is fixed.
    /// </summary>
    public enum eAchievement
    {
        Blocked,
        IFeelAsleep,
        Rampage,
        SavedChristmas,
        SantasList,
        CookieMonster,
        IHunger,
        SecretSanta
    }

    static AchievementManager s_Instance = null;
    public static AchievementManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = SteamManager.Initialized ? new AchievementManager_Steam() : (AchievementManager)new AchievementManager_None();
                s_Instance.Initialize();
            }
            return s_Instance;
        }
    }

    public abstract void Initialize();
    public abstract void UnlockAchievement(eAchievement Achievement);
}
