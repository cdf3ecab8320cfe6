/*
 * Holds the plain data for one pathfinding cell: world centre, grid index, terrain and collision
 * kinds, and the G and H search costs that PathGrid writes.
 */
using UnityEngine;

public class TileNode
{
	public enum collisionType
	{
		none,
		solid,
		top,
		left,
		right,
		bottom,
		topright,
		topleft,
		toprightleft,
		bottomright,
		bottomleft,
		bottomrightleft,
		leftright,
		topbottom
	}

	public enum terrainType
	{
		normal = 1,
		swamp,
		water,
		collision = 9999
	}

	public Vector2 position;

	public terrainType type = terrainType.normal;

	public collisionType collision;

	public int x;

	public int y;

	public int G;

	public int H;
}
