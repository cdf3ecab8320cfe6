/*
 * Places the player on the map house whose stage matches the saved location, then, while the game
 * is in the play state, turns button input into walks along the MapPath exits between MapNodes.
 * Move turns an exit into an ordered list of points, reversed when the walk starts from the path's
 * node2 end, and hands it to the MovePath coroutine. MovePath sets facing and walk animation for
 * each point, waits on iMoveTo, and only then updates CurrentNode and the stage label. While a
 * walk is in progress, direction and Confirm input are ignored; Pause is still read.
 */
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapPlayer : Entity
{
    /// <summary>
    /// Node the player stands on. MovePath reassigns it only after the whole walk ends, so during a
    /// walk it still holds the starting node.
    /// </summary>
    public MapNode CurrentNode;
    /// <summary>
    /// When true, the first clause of each move check passes, so every non-null exit can be walked
    /// whether or not any house is completed.
    /// </summary>
    public bool MOVEANYWHERE = false;
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        // Compared with each house's Stage cast to int; because of the break below, the first
        // matching house found is used.
        int stage = Save.Instance.Data.m_Location;
        MapHouse[] houses = FindObjectsOfType<MapHouse>();
        foreach(MapHouse h in houses)
        {
            if (stage == (int)h.Stage)
            {
                CurrentNode = h;
                // Snaps the entity to the house so the first walk starts from that node's
                // position.
                position = h.transform.position;

                if(Save.Instance.Data.m_Minimap)
                {
                    Debug.Log("MAP ENABLED");
                    // The house's zone is passed on, so the minimap opens on the area around the
                    // saved stage.
                    UIController.SetMap(h.zone);
                }
                break;
            }
        }
        UIController.SetStage(CurrentNode.Name);

    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
        // Falls back to idle whenever no walk is running; MovePath switches the state to walk for
        // each leg.
        if (!moving)
            aState = animState.idle;
        // Input is read only in the play state, so an open menu blocks walking and entering.
        if (GameManager.GetGameState() == GameManager.gameState.play)
        {
            PlayControls();
        }
        // Runs after the state changes above, so the animation shown matches this frame's idle or
        // walk state.
        setAnimation();
    }

    public void PlayControls()
    {
        Rewired.Player input = InputManager.Controller;
        if (input != null)
        {

            // moving is set inside MovePath before its first yield, so a second walk cannot start
            // while one is under way.
            if (!moving)
            {
                MapNode next = null;
                // Up, Right, Down and Left map to Exits[0]-Exits[3], and the first held button in
                // that order wins. Exits needs at least four slots, which may be null.
                if (input.GetButton((int)Player.buttons.Up))
                {
                    if (CurrentNode.Exits[0] != null)
                    {
                        // The far end of the exit: node1, unless node1 is the current node, in
                        // which case node2.
                        next = CurrentNode.Exits[0].node1;
                        if (next == CurrentNode)
                            next = CurrentNode.Exits[0].node2;

                        // A move is allowed if any one of these holds: MOVEANYWHERE; the current
                        // node is not a house and either is node1 or node1 is a completed house;
                        // the current node is node2 and node1 is not a house or is completed; the
                        // current node is a completed house; or the far end is a completed house.
                        // Example: on an uncompleted house that is node1 of a path to a plain
                        // node, every clause fails, so the player stays put until the house is
                        // completed.
                        if ((MOVEANYWHERE) ||
                            (CurrentNode.GetComponent<MapHouse>() == null &&
                            (CurrentNode.Exits[0].node1 == CurrentNode || ( CurrentNode.Exits[0].node1.GetComponent<MapHouse>() != null && CurrentNode.Exits[0].node1.GetComponent<MapHouse>().Completed ))) ||
                            (CurrentNode.Exits[0].node2 == CurrentNode && (CurrentNode.Exits[0].node1.GetComponent<MapHouse>() == null || (CurrentNode.Exits[0].node1.GetComponent<MapHouse>() != null && CurrentNode.Exits[0].node1.GetComponent<MapHouse>().Completed))) ||
                            ((CurrentNode.GetComponent<MapHouse>() != null && CurrentNode.GetComponent<MapHouse>().Completed) ||
                            (next.GetComponent<MapHouse>() != null && next.GetComponent<MapHouse>().Completed))) 
                        {
                            Move(CurrentNode.Exits[0]);
                        }
                    }
                }
                else if (input.GetButton((int)Player.buttons.Right))
                {
                    if (CurrentNode.Exits[1] != null)
                    {
                        next = CurrentNode.Exits[1].node1;
                        if (next == CurrentNode)
                            next = CurrentNode.Exits[1].node2;
                        // Same rule as for Up, applied to Exits[1].
                        if ((MOVEANYWHERE) ||
                            (CurrentNode.GetComponent<MapHouse>() == null &&
                            (CurrentNode.Exits[1].node1 == CurrentNode || (CurrentNode.Exits[1].node1.GetComponent<MapHouse>() != null && CurrentNode.Exits[1].node1.GetComponent<MapHouse>().Completed))) ||
                            (CurrentNode.Exits[1].node2 == CurrentNode && (CurrentNode.Exits[1].node1.GetComponent<MapHouse>() == null || (CurrentNode.Exits[1].node1.GetComponent<MapHouse>() != null && CurrentNode.Exits[1].node1.GetComponent<MapHouse>().Completed))) ||
                            ((CurrentNode.GetComponent<MapHouse>() != null && CurrentNode.GetComponent<MapHouse>().Completed) ||
                            (next.GetComponent<MapHouse>() != null && next.GetComponent<MapHouse>().Completed)))
                        {
                            Move(CurrentNode.Exits[1]);
                        }
                    }
                }
                else if (input.GetButton((int)Player.buttons.Down))
                {
                    if (CurrentNode.Exits[2] != null)
                    {
                        next = CurrentNode.Exits[2].node1;
                        if (next == CurrentNode)
                            next = CurrentNode.Exits[2].node2;
                        // Same rule as for Up, applied to Exits[2].
                        if ((MOVEANYWHERE) ||
                            (CurrentNode.GetComponent<MapHouse>() == null &&
                            (CurrentNode.Exits[2].node1 == CurrentNode || (CurrentNode.Exits[2].node1.GetComponent<MapHouse>() != null && CurrentNode.Exits[2].node1.GetComponent<MapHouse>().Completed))) ||
                            (CurrentNode.Exits[2].node2 == CurrentNode && (CurrentNode.Exits[2].node1.GetComponent<MapHouse>() == null || (CurrentNode.Exits[2].node1.GetComponent<MapHouse>() != null && CurrentNode.Exits[2].node1.GetComponent<MapHouse>().Completed))) ||
                            ((CurrentNode.GetComponent<MapHouse>() != null && CurrentNode.GetComponent<MapHouse>().Completed) ||
                            (next.GetComponent<MapHouse>() != null && next.GetComponent<MapHouse>().Completed)))
                        {
                            Move(CurrentNode.Exits[2]);
                        }
                    }
                }
                else if (input.GetButton((int)Player.buttons.Left))
                {
                    if (CurrentNode.Exits[3] != null)
                    {
                        next = CurrentNode.Exits[3].node1;
                        if (next == CurrentNode)
                            next = CurrentNode.Exits[3].node2;
                        // Same rule as for Up, applied to Exits[3].
                        if ((MOVEANYWHERE) ||
                            (CurrentNode.GetComponent<MapHouse>() == null &&
                            (CurrentNode.Exits[3].node1 == CurrentNode || (CurrentNode.Exits[3].node1.GetComponent<MapHouse>() != null && CurrentNode.Exits[3].node1.GetComponent<MapHouse>().Completed))) ||
                            (CurrentNode.Exits[3].node2 == CurrentNode && (CurrentNode.Exits[3].node1.GetComponent<MapHouse>() == null || (CurrentNode.Exits[3].node1.GetComponent<MapHouse>() != null && CurrentNode.Exits[3].node1.GetComponent<MapHouse>().Completed))) ||
                            ((CurrentNode.GetComponent<MapHouse>() != null && CurrentNode.GetComponent<MapHouse>().Completed) ||
                            (next.GetComponent<MapHouse>() != null && next.GetComponent<MapHouse>().Completed)))
                        {
                            Move(CurrentNode.Exits[3]);
                        }
                    }
                }

                // Confirm is read after any move started this frame, and it still acts on
                // CurrentNode, which is the starting node at that point.
                if (input.GetButtonDown((int)Player.buttons.Confirm))
                {
                    if (CurrentNode.GetComponent<MapHouse>() != null)
                    {
                        // The location is saved before the scene loads, so Start places the player
                        // back on this house when the map is next opened.
                        Save.Instance.Data.UpdateLocation((int)CurrentNode.GetComponent<MapHouse>().Stage);
                        SceneController.LoadScene((int)CurrentNode.GetComponent<MapHouse>().Stage);
                    }
                    // This check is separate from the house check above, so a node with both
                    // components runs both.
                    if (CurrentNode.GetComponent<TeleportNode>() != null)
                    {
                        CurrentNode.GetComponent<TeleportNode>().Teleport(this);
                    }
                }
            }
            // This check is outside the !moving block, so the pause menu can open in the middle of
            // a walk.
            if (input.GetButtonDown((int)Player.buttons.Pause))
            {
                UIController.Pause();
                if (Save.Instance.Data.m_Minimap)
                {
                    Debug.Log("MAP ENABLED");
                    UIController.EnableMap();
                }
            }

        }
    }

    /// <summary>
    /// Builds node1, then the path's intermediate points, then node2. If the player is not at
    /// node1, the list is reversed. Example: path A with points p and q to B, started from B, gives
    /// B, q, p, A, with A as the destination.
    /// </summary>
    void Move(MapPath path)
    {
        List<Vector2> pointList = new List<Vector2>();
        pointList.Add(path.node1.transform.position);
        pointList.AddRange(path.nodes);
        pointList.Add(path.node2.transform.position);
        bool forward = false;
        if (path.node1 == CurrentNode)
        {
            forward = true;
        }
        else
        {
            forward = false;
        }
        if (forward)
        {
            StartCoroutine(MovePath(pointList, path.node2));
        }
        else
        {
            pointList.Reverse();
            StartCoroutine(MovePath(pointList, path.node1));
        }
    }

    /// <summary>
    /// The first point is the player's own node, so it is dropped. Each remaining point is walked
    /// in order, and the player's facing is set from the normalized direction before each leg.
    /// </summary>
    IEnumerator MovePath(List<Vector2> pointList, MapNode destination)
    {
        pointList.RemoveAt(0); //remove the start node from the points to move to
        for(int i = 0; i < pointList.Count; i++)
        {
            direction = new Vector2(pointList[i].x - position.x, pointList[i].y - position.y).normalized;
            // Moving left flips the sprite. Right or vertical movement unflips it. A zero
            // direction leaves the flip unchanged.
            if (direction.x < 0)
            {
                Flip(true);
            }
            else if(direction.x > 0 || direction.y != 0)
            {
                Flip(false);
            }

            // Any horizontal component uses the right state, with the flip above covering left, so
            // diagonal legs also animate as right. Pure vertical legs use up or down.
            if (direction.x != 0)
            {
                dState = directionState.right;
            }
            else if (direction.y > 0)
            {
                dState = directionState.up;
            }
            else if (direction.y < 0)
            {
                dState = directionState.down;
            }
            moving = true;
            aState = animState.walk;

            // Waits for this leg to finish before aiming at the next point, so the legs never
            // overlap.
            yield return iMoveTo(pointList[i]); //move to the new node
        }
        // Set only after the final point, so the stage label and the move checks switch to the
        // destination just as the walk ends.
        CurrentNode = destination;
        UIController.SetStage(CurrentNode.Name);
    }
}
