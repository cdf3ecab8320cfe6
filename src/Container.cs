/*
 * Chest-like solid. Using it with an Item plays a one-second opening, grants the Item through
 * KeyManager and shows an acquired message. Later uses report it empty, and with no Item it acts
 * as a plain Solid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Container : Solid
{
    public Sprite ClosedSprite;
    public Sprite OpenedSprite;
    public GameObject EnableOnOpen;
    public string Item = "";

    
    public override void Use(Player p)
    {
        // The opened sprite doubles as the already-opened flag.
        if(rend.sprite == OpenedSprite)
        {
            UIController.CreateTextbox("CONTAINER_EMPTY");
            return;
        }
        if(Item != "")
        {
            StartCoroutine(longUse(p));
        }
        else
        {
            base.Use(p);
        }
    }

    IEnumerator longUse(Player p)
    {
        // The game stays in pause state through the one-second animation, then switches to textbox
        // state just before the message.
        GameManager.SetGameState(GameManager.gameState.pause);
        SoundManager.PlaySound(SoundManager.SoundType.action);
        p.PlayAnimation(Entity.animState.use);
        yield return new WaitForSeconds(1);
        p.StopOverride();
        if(EnableOnOpen != null)
        {
            EnableOnOpen.SetActive(true);
        }
        SoundManager.PlaySound(SoundManager.SoundType.chest_open);
        rend.sprite = OpenedSprite;
        GameManager.SetGameState(GameManager.gameState.textbox);
        // Passes a text builder instead of a fixed key, so the coloured item name and the
        // localized suffix are composed below.
        UIController.CreateTextbox(update_text_use);
        KeyManager.AddKey(Item);
    }

    void update_text_use(out string Text, out bool Center)
    {
        Text = "<color=#2078be>" + GameLocalization.GetTerm(Item) + "</color> " + GameLocalization.GetTerm("ITEM_ACQUIRED");
        Center = false;
    }
}
