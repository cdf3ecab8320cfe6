using System.Collections;
using UnityEngine;

/// <summary>
/// The camera; Shake jolts it about its place for a time and puts it back.
/// </summary>
public class CameraController : MonoBehaviour
{
    static CameraController Instance;

    void OnEnable()
    {
        Instance = this;
    }

    public static void Shake(float amount, float seconds)
    {
        if (Instance != null)
            Instance.StartCoroutine(Instance.iShake(amount, seconds));
    }

    IEnumerator iShake(float amount, float seconds)
    {
        Vector3 home = transform.localPosition;
        for (float t = 0; t < seconds; t += Time.deltaTime)
        {
            transform.localPosition = home + new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0);
            yield return null;
        }
        transform.localPosition = home;
    }
}
