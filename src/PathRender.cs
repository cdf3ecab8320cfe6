/*
 * Runs once: on its first Update it gathers completed houses, spreads across paths to nearby nodes
 * for up to three rounds, and lays a row of plus sprites along each path that starts at a gathered
 * node, then destroys its own GameObject. Expansion passes plain nodes freely but reaches a house
 * only if it is completed. Markers are placed by stepping about 8 units at a time between a path's
 * points.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathRender : MonoBehaviour
{
    List<MapNode> Nodes = new List<MapNode>();
    public Sprite plusSymbol;
    void Update()
    {
        
        MapHouse[] houses = FindObjectsOfType<MapHouse>();
        foreach(MapHouse h in houses)
        {
            if(h.Completed)
            {
                Nodes.Add(h);
            }
        }
        // At most three rounds of spreading. The loop stops early when a round adds nothing, and
        // each round's additions are only visited in the next round.
        for(int d = 0; d < 3; d++)
        { 
            List<MapNode> add = new List<MapNode>();
            List<MapNode> remove = new List<MapNode>();
            for (int i = 0; i < Nodes.Count; i++)
            {
                MapNode n = Nodes[i];
                MapHouse house = n.GetComponent<MapHouse>();
                foreach (MapPath p in n.Exits)
                {
                    if (p != null)
                    {
                        // From a plain node at a path's node1 end, node2 is added if it is plain
                        // or a completed house. From a completed house at node1, only a plain
                        // node2 is added. At the node2 end, node1 is added if it is plain or a
                        // completed house.
                        if (p.node1 == n && house == null)
                        {
                            if(!Nodes.Contains(p.node1))
                            {
                                add.Add(p.node1);
                            }
                            if (!Nodes.Contains(p.node2) && (p.node2.GetComponent<MapHouse>() != null && p.node2.GetComponent<MapHouse>().Completed || p.node2.GetComponent<MapHouse>() == null))
                            {
                                add.Add(p.node2);
                            }
                        }
                        else if (p.node1 == n && house != null && house.Completed)
                        {
                            if (!Nodes.Contains(p.node1))
                            {
                                add.Add(p.node1);
                            }
                            if (!Nodes.Contains(p.node2) && p.node2.GetComponent<MapHouse>() == null)
                            {
                                add.Add(p.node2);
                            }
                        }
                        else if (p.node2 == n)
                        {
                            if (!Nodes.Contains(p.node1))
                            {
                                if(p.node1.GetComponent<MapHouse>() != null && p.node1.GetComponent<MapHouse>().Completed || p.node1.GetComponent<MapHouse>() == null)
                                {
                                    add.Add(p.node1);
                                }
                                
                            }

                        }
                    }
                }
            }
            Nodes.AddRange(add.ToArray());
            foreach(MapNode n in remove)
            {
                if(Nodes.Contains(n))
                {
                    Nodes.Remove(n);
                }
            }

            if (add.Count == 0)
                break;
        }

        Debug.Log(Nodes.ToArray());


        foreach(MapNode n in Nodes)
        {
            foreach(MapPath p in n.Exits)
            {
                if(p != null)
                {
                    // Paths are drawn only from their node1 side, so a path gets markers only when
                    // its node1 is in Nodes.
                    if (p.node1 == n)
                    {


                        Vector2 pos = p.node1.transform.position;

                        // pos is node1's own position here, so cpoint starts at 1, the first point
                        // after node1.
                        int cpoint = 0;
                        if (Vector2.Distance(pos, p.node1.transform.position) < 2)
                        {
                            cpoint = 1;
                        }

                        List<Vector2> pointList = new List<Vector2>();
                        pointList.Add(p.node1.transform.position);
                        pointList.AddRange(p.nodes);
                        pointList.Add(p.node2.transform.position);
                        // Each step moves up to 8 units toward the current point and snaps onto it
                        // when within 8, leaving a sprite at every stop. Example: a 20-unit leg
                        // gives sprites at 8 and 20. Drawing stops once within 8 of node2.
                        while (Vector2.Distance(pos, pointList[pointList.Count - 1]) > 8)
                        {
                            pos = Vector2.MoveTowards(pos, pointList[cpoint], 8);
                            if (Vector2.Distance(pos, pointList[cpoint]) < 8)
                            {
                                pos = pointList[cpoint];
                            }
                            GameObject g = new GameObject("plus");
                            SpriteRenderer s = g.AddComponent<SpriteRenderer>();
                            s.sprite = plusSymbol;
                            s.sortingOrder = 1;
                            g.transform.position = pos;
                            if (pos == pointList[cpoint])
                            {
                                cpoint++;
                                if (cpoint >= pointList.Count)
                                {

                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        // Destroying the object keeps Update from running again, so the markers are created only
        // once.
        Destroy(gameObject);




    }
}
