/*
 * Endlessly plays a yawn animation at random intervals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Puppy : MonoBehaviour
{
    public RetroAnimator anim;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(puppyroutine());
    }

    IEnumerator puppyroutine()
    {
        while(true)
        {
            // Random.Range with float bounds includes both ends, so each wait lasts 3 to 10
            // seconds.
            yield return new WaitForSeconds(Random.Range(3f, 10f));
            anim.Play("yawn", true);
        }
    }
}
