using UnityEngine;

/// <summary>
/// On a map node: Confirm there puts the player on the destination node.
/// </summary>
public class TeleportNode : MonoBehaviour
{
    public MapNode Destination;

    public void Teleport(MapPlayer player)
    {
        player.CurrentNode = Destination;
        player.position = Destination.transform.position;
        UIController.SetStage(Destination.Name);
    }
}
