/*
 * Block the player grabs by using it. Each Drag moves it one 16-unit cell through the Entity step
 * coroutine. A Player in the target cell does not block the move.
 */
using UnityEngine;

public class PushableSolid : Entity
{
    public override void Use(Player p)
    {
        p.Grab(this);
    }
    public void Release(Player p)
    {
        p.Release();
    }
    public bool CanDrag(Vector2 dir)
    {
        // The cell counts as free when it holds the Player, or when it holds nothing solid and no
        // blocking collider. With the Player there, the collider check is skipped.
        Solid s = CheckForSolids(dir);
        Player pl = null;
        if (s != null)
        {
            pl = s.GetComponent<Player>();
        }
        if (pl == null)
        {
            if (s != null)
                return false;
            if (CheckCollision(dir))
                return false;
        }
        return true;
    }
    public bool Drag(Vector2 dir)
    {
        if (moveRoutine == null)
        {
            if (GameManager.GetGameState() == GameManager.gameState.menu || pauseMotion || aState == animState.stunned)
            {
                return false;
            }

            direction = dir;

            // Same test as CanDrag, but it also has CheckForSolids unlock the Blocked achievement
            // when an Exit lies at the target.
            Solid s = CheckForSolids(direction, true);
            Player pl = null;
            if (s != null)
            {
                pl = s.GetComponent<Player>();
            }
            if(pl == null)
            {
                if (s != null)
                    return false;
                if (CheckCollision(direction))
                    return false;
            }
            moving = true;

            if (!concealed)
            {
                aState = animState.walk;
            }
            else
            {
                aState = animState.concealed_walk;
            }
            SoundManager.PlaySound(SoundManager.SoundType.drag, false, 1);
            moveRoutine = StartCoroutine(iMove(direction));

            // Returns true only when a step actually started. A running move, menu state, pause or
            // stun all return false.
            return true;
        }
        return false;
    }
}
