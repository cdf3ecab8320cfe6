/*
 * Reports achievements to Steam. Initialize registers a stats-received callback and requests the
 * player's current stats. Unlocks are sent only after that callback has reported success and set
 * m_HaveStats.
 */
using Steamworks;
using UnityEngine;

public class AchievementManager_Steam : AchievementManager
{

    bool m_HaveStats;
    /// <summary>
    /// Holds the registration created in Initialize.
    /// </summary>
    Callback<UserStatsReceived_t> m_StatsCallback;

    public override void Initialize()
    {
        if(SteamManager.Initialized)
        {

            if(!m_HaveStats)
            {
                m_StatsCallback = Callback<UserStatsReceived_t>.Create(p => {
                    if(p.m_eResult == EResult.k_EResultOK)
                    {
                        m_HaveStats = true;
                    }
                    else
                    {
                        Debug.LogError("Failed to get Steam user stats: " + p.m_eResult);
                    }
                }) ;

                SteamUserStats.RequestCurrentStats();
            }
        }
    }

    public override void UnlockAchievement(eAchievement Achievement)
    {
        if(SteamManager.Initialized && m_HaveStats)
        {
            // Steam achievement names are the enum value plus one, so value 0 is sent as "1".
            // StoreStats then commits the change.
            SteamUserStats.SetAchievement(((int)Achievement + 1).ToString());
            SteamUserStats.StoreStats();
        }
    }
}
