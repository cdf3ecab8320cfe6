/*
 * Moves the image alpha toward 0 or 1 by Time.deltaTime over duration, once per frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen black image whose alpha is faded for scene changes.
/// </summary>
public class Fader : MonoBehaviour
{
    public Image image;
    public float duration = 0.5f;

    public IEnumerator FadeOut()
    {
        return Fade(1);
    }

    public IEnumerator FadeIn()
    {
        return Fade(0);
    }

    IEnumerator Fade(float alpha)
    {
        float step = alpha > image.color.a ? 1 : -1;
        // Clamp01 lands alpha exactly on 0 or 1, so the loop ends. At 1/60 s frames and duration
        // 0.5, each step moves alpha about 0.033, so a full fade takes about 30 frames.
        while (image.color.a != alpha)
        {
            Color c = image.color;
            c.a = Mathf.Clamp01(c.a + step * Time.deltaTime / duration);
            image.color = c;
            yield return null;
        }
    }
}
