/*
 * Jitters an object's size, rescaling it every 0.1 seconds to a random 95 to 105 percent of the
 * scale captured in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlickerScale : MonoBehaviour
{
	private Vector3 originalScale;

	private void Start()
	{
		originalScale = transform.localScale;
		StartCoroutine(Flicker());
	}

	private IEnumerator Flicker()
	{
		while (true)
		{
			transform.localScale = originalScale * Random.Range(0.95f, 1.05f);
			yield return new WaitForSeconds(0.1f);
		}
	}
}
