/*
 * Builds a grid of TileNodes from the child tilemap named COLLISION and finds paths over it with a
 * capped A*-style search. A cell is marked collision when its tile has a non-empty name, or, for
 * an empty cell, when a collider other than an unconcealed Player covers its centre. GetPath
 * expands four-way neighbours from the node nearest the start, scoring each by steps taken plus
 * grid distance to the end, then traces back through the closed list. G and H are stored on the
 * shared nodes, so each search overwrites the last one's values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Tilemaps;

[ExecuteInEditMode]
public class PathGrid : MonoBehaviour
{
    public static PathGrid Instance;

    /// <summary>
    /// Indexed [x, y] from 0, where index 0 corresponds to the tilemap's origin cell.
    /// </summary>
    private TileNode[,] CollisionMap;

    /// <summary>
    /// The caller must allocate this before GenerateVisibleGrid, which fills it but never creates
    /// it.
    /// </summary>
    public TileNode[,] VisibleMap;

    public Grid tileGrid;

    private void OnEnable()
    {
        Instance = this;
        GeneratePathGrid();
    }

    public void GeneratePathGrid()
    {
        tileGrid = GetComponent<Grid>();
        Transform collisionLayer = tileGrid.transform.Find("COLLISION");
        Tilemap tilemap = collisionLayer.gameObject.GetComponent<Tilemap>();
        // The array is allocated anew only when the tilemap's size has changed.
        if (CollisionMap == null || CollisionMap.GetLength(0) != tilemap.size.x || CollisionMap.GetLength(1) != tilemap.size.y)
        {
            CollisionMap = new TileNode[tilemap.size.x, tilemap.size.y];
        }
        // Cells are 16 units, so this offsets to cell centres, e.g. origin (-2,0) gives (-24,8).
        Vector3 cellCenterOffset = tilemap.origin * 16 + Vector3.one * 8f;
        Vector3Int origin = tilemap.origin;
        for (int i = 0; i < tilemap.size.x; i++)
        {
            for (int j = 0; j < tilemap.size.y; j++)
            {
                TileNode tileNode = new TileNode();
                TileBase tile = tilemap.GetTile(new Vector3Int(i + origin.x, j + origin.y, 0));
                // CellToWorld receives the zero-based index, so cellCenterOffset supplies both the
                // origin shift and the half-cell step to the cell centre.
                tileNode.position = tileGrid.CellToWorld(new Vector3Int(i, j, 0)) + cellCenterOffset;
                if (tile != null)
                {
                    // Any tile with a non-empty name becomes collision; see GetTypeFromName.
                    tileNode.type = GetTypeFromName(tile.name);
                }
                else if (CheckForCollider(tileNode.position))
                {
                    tileNode.type = TileNode.terrainType.collision;
                }
                else
                {
                    tileNode.type = TileNode.terrainType.normal;
                }
                tileNode.x = i;
                tileNode.y = j;
                tileNode.G = 0;
                tileNode.H = 0;
                CollisionMap[i, j] = tileNode;
            }
        }
    }

    public void GenerateVisibleGrid(Tilemap collisionMap)
    {
        // Starts from the cell under the camera's bottom-left viewport corner and steps 16 units
        // per index, so VisibleMap[0, 0] is that corner cell.
        Vector3 worldPos = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, Camera.main.nearClipPlane));
        for (int i = 0; i < VisibleMap.GetLength(0); i++)
        {
            for (int j = 0; j < VisibleMap.GetLength(1); j++)
            {
                TileNode tileNode = new TileNode();
                Vector3Int position = collisionMap.WorldToCell(worldPos);
                Vector3 cellCenterWorld = collisionMap.GetCellCenterWorld(position);
                cellCenterWorld.x += 16 * i;
                cellCenterWorld.y += 16 * j;
                tileNode.position = cellCenterWorld;
                TileBase tile = collisionMap.GetTile(position + new Vector3Int(i, j, 0));
                if (tile != null)
                {
                    tileNode.type = GetTypeFromName(tile.name);
                }
                else if (CheckForCollider(tileNode.position))
                {
                    tileNode.type = TileNode.terrainType.collision;
                }
                else
                {
                    tileNode.type = TileNode.terrainType.normal;
                }
                tileNode.x = i;
                tileNode.y = j;
                tileNode.G = 0;
                tileNode.H = 0;
                VisibleMap[i, j] = tileNode;
            }
        }
    }

    public float GetDistance(TileNode node, TileNode targetNode)
    {
        return Vector3.Distance(targetNode.position, node.position);
    }

    public TileNode GetClosestNodeToPoint(Vector3 position)
    {
        // Ignores depth. Returns the first node in array order whose centre lies within 8 units
        // (half a cell), or null when no node is that close.
        position.z = 0f;
        foreach (TileNode tileNode in CollisionMap)
        {
            if (Vector3.Distance(position, tileNode.position) < 8f)
            {
                return tileNode;
            }
        }
        return null;
    }

    public TileNode GetNodeByCoord(int x, int y)
    {
        // Coordinates outside the grid, including -1 at the edges, give null, which GetNeighbors
        // relies on to skip them.
        if (x < CollisionMap.GetLength(0) && y < CollisionMap.GetLength(1) && x >= 0 && y >= 0)
        {
            return CollisionMap[x, y];
        }
        return null;
    }

    public bool CheckForCollider(Vector2 position)
    {
        Collider2D collider2D = Physics2D.OverlapPoint(position);
        if (collider2D != null)
        {
            Player player = collider2D.GetComponent<Player>();
            // An unconcealed Player does not count as a collider, so a visible player never blocks
            // a cell, while a concealed one does.
            if (player != null && !player.isConcealed())
            {
                return false;
            }
        }
        return collider2D != null;
    }

    private TileNode.terrainType GetTypeFromName(string name)
    {
        // Only an empty name maps to normal. Every other name maps to collision, so swamp and
        // water are never produced here.
        return name switch
        {
            "" => TileNode.terrainType.normal, 
            _ => TileNode.terrainType.collision, 
        };
    }

    private void OnDrawGizmos()
    {
    }

    /// <summary>
    /// Checks left, right, down and up in that order. A neighbour qualifies when it is neither
    /// closed nor collision, or when it is the target, even a blocked one, so a path can end on a
    /// collision cell. Each qualifying node gets G one higher than node's and H set to its rounded
    /// grid distance to target, overwriting any earlier values.
    /// </summary>
    public TileNode[] GetNeighbors(TileNode node, TileNode target, List<TileNode> closedList)
    {
        if (node == null)
        {
            return null;
        }
        List<TileNode> list = new List<TileNode>();
        TileNode tileNode = GetNodeByCoord(node.x - 1, node.y);
        if ((tileNode != null && !closedList.Contains(tileNode) && tileNode.type != TileNode.terrainType.collision) || (tileNode != null && tileNode == target))
        {
            tileNode.G = node.G + 1;
            tileNode.H = Mathf.RoundToInt(EstimateDistance(tileNode, target));
            list.Add(tileNode);
        }
        tileNode = GetNodeByCoord(node.x + 1, node.y);
        if ((tileNode != null && !closedList.Contains(tileNode) && tileNode.type != TileNode.terrainType.collision) || (tileNode != null && tileNode == target))
        {
            tileNode.G = node.G + 1;
            tileNode.H = Mathf.RoundToInt(EstimateDistance(tileNode, target));
            list.Add(tileNode);
        }
        tileNode = GetNodeByCoord(node.x, node.y - 1);
        if ((tileNode != null && !closedList.Contains(tileNode) && tileNode.type != TileNode.terrainType.collision) || (tileNode != null && tileNode == target))
        {
            tileNode.G = node.G + 1;
            tileNode.H = Mathf.RoundToInt(EstimateDistance(tileNode, target));
            list.Add(tileNode);
        }
        tileNode = GetNodeByCoord(node.x, node.y + 1);
        if ((tileNode != null && !closedList.Contains(tileNode) && tileNode.type != TileNode.terrainType.collision) || (tileNode != null && tileNode == target))
        {
            tileNode.G = node.G + 1;
            tileNode.H = Mathf.RoundToInt(EstimateDistance(tileNode, target));
            list.Add(tileNode);
        }
        return list.ToArray();
    }

    /// <summary>
    /// Same four-way check, but with no target exception and no cost updates; nodes already in
    /// CurrentList are left out.
    /// </summary>
    public TileNode[] GetNeighbors(TileNode node, List<TileNode> CurrentList)
    {
        if (node == null)
        {
            return null;
        }
        List<TileNode> list = new List<TileNode>();
        TileNode tileNode = GetNodeByCoord(node.x - 1, node.y);
        if (tileNode != null && !CurrentList.Contains(tileNode) && tileNode.type != TileNode.terrainType.collision)
        {
            list.Add(tileNode);
        }
        tileNode = GetNodeByCoord(node.x + 1, node.y);
        if (tileNode != null && !CurrentList.Contains(tileNode) && tileNode.type != TileNode.terrainType.collision)
        {
            list.Add(tileNode);
        }
        tileNode = GetNodeByCoord(node.x, node.y - 1);
        if (tileNode != null && !CurrentList.Contains(tileNode) && tileNode.type != TileNode.terrainType.collision)
        {
            list.Add(tileNode);
        }
        tileNode = GetNodeByCoord(node.x, node.y + 1);
        if (tileNode != null && !CurrentList.Contains(tileNode) && tileNode.type != TileNode.terrainType.collision)
        {
            list.Add(tileNode);
        }
        return list.ToArray();
    }

    /// <summary>
    /// Euclidean distance in grid indices. For example, (0,0) to (3,4) gives 5, which GetNeighbors
    /// rounds for H.
    /// </summary>
    public float EstimateDistance(TileNode node1, TileNode node2)
    {
        Vector2Int first = new Vector2Int(node1.x, node1.y);
        Vector2Int second = new Vector2Int(node2.x, node2.y);
        return Vector2Int.Distance(first, second);
    }

    public List<TileNode> GetPath(Vector2 start, Vector2 end, Entity owner = null)
    {
        List<TileNode> openList = new List<TileNode>();
        List<TileNode> closedList = new List<TileNode>();
        TileNode currentNode = GetClosestNodeToPoint(start);
        TileNode endNode = GetClosestNodeToPoint(end);
        // Returns null when either point is more than 8 units from every node centre.
        if (currentNode == null || endNode == null)
        {
            return null;
        }
        closedList.Add(currentNode);
        // The search is capped at 200 rounds. If the end is not reached, the trace starts from
        // whichever node was taken last.
        for (int i = 0; i < 200; i++)
        {
            // Neighbours are appended without checking openList, so a node can appear more than
            // once, and its G is whatever the latest expansion set.
            openList.AddRange(GetNeighbors(currentNode, endNode, closedList));
            // Only nodes with G + H below 999 can be picked, and ties go to the earliest entry in
            // openList.
            int lowestCost = 999;
            TileNode bestNode = null;
            foreach (TileNode item in openList)
            {
                int cost = item.G + item.H;
                if (lowestCost > cost && !closedList.Contains(item))
                {
                    lowestCost = cost;
                    bestNode = item;
                }
            }
            if (bestNode != null)
            {
                currentNode = bestNode;
                closedList.Add(bestNode);
                openList.Remove(bestNode);
                if (currentNode == endNode)
                {
                    break;
                }
            }
        }
        // openList is reused for the result. closedList is walked backwards, keeping each node
        // whose G is one below the last kept node's and that sits exactly one cell from it. For
        // example, an end node with G 3 pulls in nodes with G 2, 1 and 0 in turn.
        openList.Clear();
        openList.Add(currentNode);
        int expectedG = currentNode.G;
        int lastIndex = closedList.IndexOf(currentNode);
        for (int index = lastIndex; index >= 0; index--)
        {
            if (closedList[index].G == expectedG - 1 && EstimateDistance(closedList[index], closedList[lastIndex]) == 1f)
            {
                openList.Add(closedList[index]);
                expectedG--;
                lastIndex = index;
            }
        }
        // Reversed so the list runs from the start side to the end node.
        openList.Reverse();
        return openList;
    }
}
