/*
 * Locked or plain door. With a KeyName, it opens only if KeyManager spends that key, after a
 * one-second use animation. It then either vanishes or switches to its open sprite with collision
 * off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Door : Solid
{
    public string KeyName = "";
    public Sprite OpenSprite;
    public string OpenMessage = "";
    public SoundManager.SoundType OpenSound = SoundManager.SoundType.door_open;

    public override void Use(Player p)
    {
        if(KeyName != "")
        {
            // Without a matching key, it falls back to the plain Solid use.
            if (KeyManager.UseKey(KeyName))
            {
                StartCoroutine(longUse(p));
            }
            else
            {
                base.Use(p);
                return;
            }
        }
        else
        {
            base.Use(p);
        }
    }

    IEnumerator longUse(Player p)
    {
        GameManager.SetGameState(GameManager.gameState.pause);
        p.PlayAnimation(Entity.animState.use);
        yield return new WaitForSeconds(1);
        p.StopOverride();
        // No open sprite means the door is removed entirely instead of shown open.
        if(OpenSprite == null)
        {
            Destroy(gameObject);
        }
        else
        {
            rend.sprite = OpenSprite;
            col.enabled = false;
        }
        UIController.CreateTextbox(OpenMessage);
        SoundManager.PlaySound(OpenSound);
    }
}
