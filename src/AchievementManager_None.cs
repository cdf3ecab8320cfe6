/*
 * Achievement backend that accepts setup and unlock calls and does nothing.
 */
using UnityEngine;

public class AchievementManager_None : AchievementManager
{
    public override void Initialize()
    {
        
    }

    public override void UnlockAchievement(eAchievement Achievement)
    {
        
    }
}
