/*
 * Each frame, sets the attached camera's aspect to forcedAspect, or to the screen's
 * width-to-height ratio when it is zero.
 */
using UnityEngine;

public class FixedCameraAspectRatio : MonoBehaviour
{
    Camera camera;
    public float forcedAspect;

    void Awake()
    {
        camera = GetComponent<Camera>();
    }
    void Update()
    {
        if (forcedAspect != 0)
        {
            camera.aspect = forcedAspect;
        }
        else
        {
            // Float casts avoid integer division: 1920x1080 gives 1.78, not 1.
            camera.aspect = (float)Screen.width / (float)Screen.height;
        }
    }
}
