/*
 * Step-on trigger. On the first step while its target is inactive, it plays a sound, activates the
 * target and optionally swaps its sprite.
 */
using UnityEngine;

public class PressurePlate : StepOn
{
    public GameObject toEnable;
    public Sprite triggeredSprite;
    public SoundManager.SoundType Sound = SoundManager.SoundType.door_open;

    bool triggered;
    public override void Step()
    {
        if(toEnable != null && !toEnable.activeInHierarchy && !triggered)
        {
            SoundManager.PlaySound(Sound);
            toEnable.SetActive(true);
            triggered = true;
            if(triggeredSprite != null)
            {
                rend.sprite = triggeredSprite;
            }
        }
    }
}
