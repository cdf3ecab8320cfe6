using UnityEngine;

public class MapNode : MonoBehaviour
{
    public string Name = "A House";

    /// <summary>
    /// Index order is north, east, south, west; unused directions stay null.
    /// </summary>
    public MapPath[] Exits = new MapPath[4]; // Paths going away from here, in the format of north,east,south,west.
}
