/*
 * Grid-stepping character base. Move and MoveTo set facing and animation state, check the target,
 * then run a coroutine that moves position and clears moveRoutine when done, so only one move runs
 * at a time. Each Move step spans 16 units, and Update snaps the transform to whole units every
 * frame. Movement halts while the game is in menu state or motion is paused, unless an override
 * animation from PlayAnimation is playing. Animation clips are named from animState and
 * directionState, such as "walk_right".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Entity : Solid
{
    public RetroAnimator anim;
    /// <summary>
    /// Only three facings exist; left is right with the sprite flipped.
    /// </summary>
    public enum directionState
    {
        up,
        right,
        down
    }
    public directionState dState = directionState.down;
    public enum animState
    {
        idle,
        walk,
        use,
        fail,
        hit,
        stunned,
        down,
        flattened,
        concealing,
        concealed_idle,
        concealed_walk,
        push_idle,
        pull_idle,
        push_walk,
        pull
    }
    public animState aState = animState.idle;
    public float speed = 3;
    public float animSpeed = 1;
    public float range = 48;
    public Vector2 direction;
    protected bool moving = false;
    public bool patrol = false;
    public bool concealed = false;
    protected bool pauseMotion = false;
    protected Coroutine moveRoutine;
    /// <summary>
    /// Set by PlayAnimation and cleared by StopOverride. While it is set, setAnimation plays
    /// nothing and paused motion still advances.
    /// </summary>
    bool animationOverride;
    // Update is called once per frame
    public virtual void Update()
    {
        // Logic runs on the unrounded position, and only the rendered transform is floored: 10.7
        // becomes 10.
        Vector3 mPos = position;
        mPos.x = Mathf.Floor(mPos.x);
        mPos.y = Mathf.Floor(mPos.y);
        transform.position = mPos;
    }
    public virtual void Move(Vector2 dir)
    {
        // A move already in progress makes this call a no-op, so input during a step is dropped.
        if (moveRoutine == null)
        {
            if (GameManager.GetGameState() == GameManager.gameState.menu || pauseMotion || aState == animState.stunned)
            {
                return;
            }

            direction = dir;

            // Any horizontal component gives the right facing, flipped when x is negative. Pure
            // vertical input unflips the sprite.
            if (direction.x < 0)
                Flip(true);
            else if (direction.x > 0 || direction.y != 0)
                Flip(false);

            if(direction.x != 0)
            {
                dState = directionState.right;
            }
            else if(direction.y > 0)
            {
                dState = directionState.up;
            }
            else if(direction.y < 0)
            {
                dState = directionState.down;
            }

            // A blocked cell still updates facing but starts no move. Probing a cell with a StepOn
            // item also triggers that item here.
            if (CheckCollision(direction))
                return;
            if (CheckForSolids(direction))
                return;
            moving = true;

            if (!concealed)
            {
                aState = animState.walk;
            }
            else
            {
                aState = animState.concealed_walk;
            }

            moveRoutine = StartCoroutine(iMove(direction));
        }
    }
    public void MoveTo(Vector2 pos)
    {
        if (GameManager.GetGameState() == GameManager.gameState.menu || pauseMotion || aState == animState.stunned)
        {
            return;
        }
        if (moveRoutine == null)
        {
            // Unlike Move, no collision check is done, and the entity walks straight toward pos.
            direction = new Vector2(pos.x - position.x, pos.y - position.y).normalized;

            if (direction.x < 0)
                Flip(true);
            else if (direction.x > 0 || direction.y != 0)
                Flip(false);

            // Facing follows the dominant axis: direction (0.6, 0.8) gives up, and (0.8, 0.6)
            // gives right.
            if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
            {
                if (direction.x != 0)
                {
                    dState = directionState.right;
                }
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

            moveRoutine = StartCoroutine(iMoveTo(pos));
        }
    }
    public void Stop()
    {
        // Only sets the flag; running moves wait inside their coroutines until Resume.
        pauseMotion = true;
    }
    public void Resume()
    {
        pauseMotion = false;
        anim.speed = animSpeed;
    }
    public void Look(Vector2 dir)
    {
        direction = dir;

        if (direction.x < 0)
            Flip(true);
        else if (direction.x > 0 || direction.y != 0)
            Flip(false);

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
        setAnimation();
    }
    protected virtual IEnumerator iMove(Vector3 direction, float moveSpeed = -1)
    {
        // A value of -1 means the entity's own speed is used.
        if (moveSpeed == -1)
            moveSpeed = speed;
        Vector3 startPos = position;
        // progress climbs by moveSpeed per second, so with speed 3 a 16-unit step takes about a
        // third of a second.
        Vector3 endPos = position + direction * 16;

        float progress = 0;

        while ((Vector2)position != (Vector2)endPos)
        {
            while (GameManager.GetGameState() == GameManager.gameState.menu || (pauseMotion && !animationOverride))
            {
                // Freezes the animation while waiting; it is restored once motion may continue.
                anim.speed = 0;
                yield return null;
            }
            anim.speed = animSpeed;
            progress += moveSpeed * Time.deltaTime;
            position = Vector3.Lerp(startPos, endPos, Mathf.Clamp01(progress));
            // Depth follows height: y 160 gives z 0.16.
            position.z = position.y * 0.001f;
            yield return null;
        }
        moving = false;
        moveRoutine = null;
    }
    protected IEnumerator iMoveTo(Vector2 moveTo)
    {
        Vector3 endPos = moveTo;

        while ((Vector2)position != (Vector2)endPos)
        {
            while (GameManager.GetGameState() == GameManager.gameState.menu || (pauseMotion && !animationOverride))
            {
                anim.speed = 0;
                yield return null;
            }
            anim.speed = animSpeed;
            // Moves at speed * 15 units per second, so speed 3 covers 45 units per second.
            // MoveTowards lands exactly on endPos, which ends the loop.
            position = Vector3.MoveTowards(position, endPos, speed * 15 * Time.deltaTime);
            position.z = position.y * 0.001f;
            yield return null;
        }
        moving = false;
        moveRoutine = null;
    }
    protected virtual bool CheckCollision(Vector2 direction)
    {
        // Probes the one point 16 units ahead. StepOn colliders there are triggered and do not
        // block, while any other collider except the entity's own blocks.
        foreach (Collider2D col in Physics2D.OverlapPointAll((Vector2)position + direction * 16))
        {
            if (col.transform == transform)
                continue;
            StepOn s = col.GetComponent<StepOn>();
            if (s != null)
            {
                s.Step();
            }
            else
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns a Solid at the target point, preferring a Container when several overlap, else the
    /// first found, or null. StepOn items are skipped; with checkForExit, an Exit among them
    /// unlocks the Blocked achievement.
    /// </summary>
    protected virtual Solid CheckForSolids(Vector2 direction, bool checkForExit = false)
    {
        Vector2 point = (Vector2)(position) + direction * 16;
        Solid s = null;
        Collider2D[] cols = Physics2D.OverlapPointAll(point);
        List<Solid> solids = new List<Solid>();
        foreach(Collider2D col in cols)
        {

            if (col.transform == transform)
                continue;
            StepOn stepOn = col.GetComponent<StepOn>();
            if (stepOn != null)
            {
                if (checkForExit && stepOn.GetComponent<Exit>() != null)
                {
                    AchievementManager.Instance.UnlockAchievement(AchievementManager.eAchievement.Blocked);
                }
                continue;
            }
            s = col.GetComponent<Solid>();
            if (s != null)
            {
                solids.Add(s);
            }
        }
        foreach(Solid solid in solids)
        {
            if(solid.GetComponent<Container>() != null)
            {
                return solid;
            }
        }
        if (solids.Count > 0)
            return solids[0];
        return s;
    }
    protected void Flip(bool flip)
    {
        rend.flipX = flip;
    }
    public void PlayAnimation(animState state)
    {
        animationOverride = true;
        // Plays a clip such as "use_up" immediately and locks out setAnimation until StopOverride.
        anim.Play(state.ToString() + "_" + dState.ToString());
    }
    public void StopOverride()
    {
        animationOverride = false;
    }
    protected void setAnimation()
    {
        if (!animationOverride)
        {
            anim.Play(aState.ToString() + "_" + dState.ToString());
        }
    }
}
