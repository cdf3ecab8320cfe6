/*
 * Makes a spot where a gift can be delivered. Each one registers with StageInfo on its first
 * Update. Using it the first time plays a one-second animation, shows a random present sprite and
 * counts the gift as collected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GiftTarget : Solid
{
	private bool delivered;

	public Sprite[] PresentSprites;

	private bool reported;

	private void Update()
	{
		if (!reported)
		{
			StageInfo.AddGift();
			reported = true;
		}
	}

	public override void Use(Player p)
	{
		if (delivered)
		{
			// Once delivered, using it again only shows the message, so the gift is collected
			// once.
			UIController.CreateTextbox("GIFT_USE", false);
		}
		else
		{
			StartCoroutine(longUse(p));
		}
	}

	private IEnumerator longUse(Player p)
	{
		GameManager.SetGameState(GameManager.gameState.pause);
		SoundManager.PlaySound(SoundManager.SoundType.action);
		if (p.concealed)
		{
			p.Reveal();
		}
		p.PlayAnimation(Entity.animState.use);
		yield return new WaitForSeconds(1f);
		p.StopOverride();
		delivered = true;
		SoundManager.PlaySound(SoundManager.SoundType.get_item);
		rend.sprite = PresentSprites[Random.Range(0, PresentSprites.Length)];
		if (GetComponent<RetroAnimator>() != null)
		{
			GetComponent<RetroAnimator>().enabled = false;
		}
		rend.sortingOrder = 1;
		StageInfo.CollectGift();
		// Leaves the game in the textbox state rather than returning it to play.
		GameManager.SetGameState(GameManager.gameState.textbox);
		UIController.CreateTextbox("GIFT_USE", false);
	}
}
