/*
 * Base for world objects: Start caches the position with z = y * 0.001 for layering, and Use shows
 * Description in a textbox.
 */
using UnityEngine;

public class Solid : MonoBehaviour
{
    public SpriteRenderer rend;
    public BoxCollider2D col;
    public Vector3 position;
    [TextArea]
    public string Description = "SOLID_OBJECT_DEFAULT";

    public virtual void Start ()
    {
        position = transform.position;
        position.z = position.y * 0.001f;
    }

    public virtual void Use (Player p)
    {
        UIController.CreateTextbox(Description);
    }
}
