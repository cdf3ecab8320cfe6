/*
 * Removes its own GameObject as soon as the scene starts.
 */
using UnityEngine;

public class BuildNumber : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject);
    }
}
