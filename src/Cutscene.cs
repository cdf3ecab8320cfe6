/*
 * Base for scripted sequences: Start launches the subclass's Scene coroutine, which can wait on
 * the shared textbox through WaitForText and restart actor clips through the helpers.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A scripted scene: Start runs Scene, and the actors' clips are played by name.
/// </summary>
public abstract class Cutscene : MonoBehaviour
{
    public RetroAnimator Jenka;
    public RetroAnimator JenkaMouth;
    public RetroAnimator[] Kids;

    public abstract IEnumerator Scene();

    protected virtual void Start()
    {
        StartCoroutine(Scene());
    }

    protected IEnumerator WaitForText()
    {
        // If the textbox is already hidden, the wait ends at once without yielding a frame.
        while (UIController.Instance.textbox.activeSelf)
            yield return null;
    }

    protected void jenkaTurnPage()
    {
        Jenka.Play("turnpage", true);
    }

    protected void jenkaFaceTalk()
    {
        JenkaMouth.Play("talk", true);
    }

    protected void jenkaLaugh()
    {
        Jenka.Play("laugh", true);
    }

    protected void surpriseKids()
    {
        foreach (RetroAnimator kid in Kids)
            kid.Play("surprise", true);
    }
}
