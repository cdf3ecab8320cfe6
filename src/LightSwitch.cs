/*
 * Makes a usable switch. It plays a quarter-second use animation, then toggles either a
 * post-process shadow level or a light object, and updates its sprite to match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightSwitch : Solid
{
	public Sprite OnSprite;

	public Sprite OffSprite;

	public GameObject Light;

	public LightingPostProcess PostProcessLight;

	public override void Start()
	{
		// The starting sprite follows whether Light is active. Without a Light, the switch keeps
		// the sprite it already has.
		base.Start();
		if (Light != null)
		{
			if (Light.activeInHierarchy)
			{
				rend.sprite = OnSprite;
			}
			else
			{
				rend.sprite = OffSprite;
			}
		}
	}

	public override void Use(Player p)
	{
		StartCoroutine(longUse(p));
	}

	private IEnumerator longUse(Player p)
	{
		GameManager.SetGameState(GameManager.gameState.pause);
		p.PlayAnimation(Entity.animState.use);
		yield return new WaitForSeconds(0.25f);
		p.StopOverride();
		GameManager.SetGameState(GameManager.gameState.play);
		SoundManager.PlaySound(SoundManager.SoundType.text);
		if (PostProcessLight != null)
		{
			// A shadow alpha below 0.01 counts as off and goes to 0.3; any higher value goes to 0.
			if (PostProcessLight.GetShadowAlpha() < 0.01f)
			{
				rend.sprite = OnSprite;
				PostProcessLight.SetShadowAlpha(0.3f);
			}
			else
			{
				PostProcessLight.SetShadowAlpha(0f);
				rend.sprite = OffSprite;
			}
		}
		else if (rend.sprite == OnSprite)
		{
			rend.sprite = OffSprite;
			Light.SetActive(false);
		}
		else
		{
			rend.sprite = OnSprite;
			Light.SetActive(true);
		}
	}
}
