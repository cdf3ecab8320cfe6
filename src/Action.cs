using UnityEngine;

/// <summary>
/// One step of a guard's patrol: walk to MoveTo, face Facing, then wait Pause seconds.
/// </summary>
[System.Serializable]
public class Action
{
    public enum facingDirection
    {
        up,
        right,
        left,
        down
    }

    public Vector2 MoveTo;
    public facingDirection Facing;
    public float Pause;
}
