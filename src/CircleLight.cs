/*
 * In dark stages, this light disturbs any sleeper each frame whose collider overlaps its sprite
 * circle.
 */
using UnityEngine;

public class CircleLight : RetroLight
{
    SpriteRenderer rend;
    private void OnEnable()
    {
        rend = GetComponent<SpriteRenderer>();
    }
    // Update is called once per frame
    void Update()
    {
        if (!GameManager.GetStageInfo().dark)
            return;
        // The circle is centred on the sprite's bounds, and its radius is half the sprite's width.
        Collider2D[] cols = Physics2D.OverlapCircleAll(rend.bounds.center, rend.bounds.extents.x);
        foreach(Collider2D col in cols)
        {
            Sleeper s = col.GetComponent<Sleeper>();
            if(s != null)
            {
                s.Disturb(false);
            }
        }
    }
}
