/*
 * In the editor, snaps the object to an 8-unit grid and, unless nosort is set, sets z from y for
 * sprite layering. It also rounds a tiled sprite's size down to whole units, and removes itself
 * once play starts.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Snap : MonoBehaviour
{
    public bool nosort;

    private void Update()
    {
        // Destroy takes effect at the end of the frame, so the snapping below still runs once in
        // play mode.
        if (Application.isPlaying)
            Destroy(this);

        Vector3 pos = transform.position;

        // For example, x = 13 becomes Round(1.625) * 8 = 16.
        pos.x = Mathf.Round(pos.x / 8) * 8;
        pos.y = Mathf.Round(pos.y / 8) * 8;

        if (!nosort)
        {
            pos.z = pos.y * 0.001f;
        }

        transform.position = pos;

        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if(sr != null && sr.drawMode == SpriteDrawMode.Tiled)
        {
            Vector2 size = sr.size;
            size.x = Mathf.Floor(size.x);
            size.y = Mathf.Floor(size.y);
            sr.size = size;
        }
    }
}
