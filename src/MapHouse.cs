/*
 * Map node that, on Start, reads saved stage progress for its Stage and shows the completed-house
 * sprite when that stage is complete.
 */
using System.Linq;
using UnityEngine;

public class MapHouse : MapNode
{
    public bool Completed;
    public SceneController.scenes Stage;
    public SpriteRenderer rend;

    public Sprite HouseSprite;
    public Sprite HouseComplete;

    void Start()
    {
        int count = Save.Instance.Data.m_StageInfo.Where(x => x.m_Index == (int)Stage).Count();
        // With no matching save entry, Completed keeps its set value; with several, the first
        // wins.
        if(count >= 1)
        {
            Save.Stage info = Save.Instance.Data.m_StageInfo.Where(x => x.m_Index == (int)Stage).First();
            Completed = info.m_IsComplete;
        }

        if(Completed)
        {
            rend.sprite = HouseComplete;
        }
    }

    public enum Zone
    {
        bushlands,
        mimigavillage,
        sandzone
    }

    public Zone zone = Zone.sandzone;
}
