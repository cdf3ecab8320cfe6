/*
 * Links two map nodes; when both ends are set, the editor draws a magenta wire sphere of radius 8
 * at each.
 */
using UnityEngine;

public class MapPath : MonoBehaviour
{
    public MapNode node1;
    public MapNode node2;
    public Vector2[] nodes;

    void OnDrawGizmos()
    {
        if (node1 != null && node2 != null)
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawWireSphere(node1.transform.position, 8);
            Gizmos.DrawWireSphere(node2.transform.position, 8);
        }
    }
}
