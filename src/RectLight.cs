/*
 * In dark stages, each frame disturbs every Sleeper whose collider overlaps this light sprite's
 * bounds.
 */
using UnityEngine;

public class RectLight : RetroLight
{
    private SpriteRenderer rend;

    private void OnEnable()
    {
        rend = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        if (!GameManager.GetStageInfo().dark)
            return;

        // extents * 2 is the full width and height of the bounds.
        Collider2D[] cols = Physics2D.OverlapBoxAll(rend.bounds.center, rend.bounds.extents * 2, 0);
        foreach (Collider2D col in cols)
        {
            Sleeper s = col.GetComponent<Sleeper>();
            if (s != null)
                s.Disturb(false);
        }

    }
}
