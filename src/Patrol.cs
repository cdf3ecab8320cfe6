/*
 * Drives a guard that walks a list of Actions one grid step at a time. Each Action gives a point
 * to move to, a facing and a pause. LateUpdate drains a disturbance level that Disturb raises, and
 * reaching the threshold puts the game into the lose state. Alert sends the guard pathfinding
 * toward a location, which ends in the timed confusion routine; Curious and Recover show and clear
 * the curious asset and restart patrolling. The Player's bonk calls StopPatrol, StopConfusion,
 * sets behaviorOverride and then Confusion, and Recover restarts PatrolAI only when patrolRoutine
 * has been cleared.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class Patrol : Entity
{
    public List<Action> Actions;
    /// <summary>
    /// Disturbance level. Disturb sets it to disturbThreshold, and LateUpdate decays it and clamps
    /// it to the 0..1 range with Clamp01.
    /// </summary>
    private float disturbed;
    public float disturbThreshold = 1;
    private CircleMeter meter;
    private GameObject alert;
    private GameObject curious;
    /// <summary>
    /// Set by Disturb and cleared at the end of every LateUpdate, so decay is skipped for a frame
    /// in which Disturb ran before LateUpdate.
    /// </summary>
    private bool isDisturbed;
    private LineOfSight LOS;
    private Coroutine patrolRoutine;
    public bool behaviorOverride = false; //bad name
    private Coroutine confuseRoutine;
    private bool alerted; //also bad
    /// <summary>
    /// Index into Actions of the current step; PatrolAI wraps it back to 0 after the last Action.
    /// </summary>
    private int action;

    /// <summary>
    /// Facing that Recover restores for a guard with no Actions; Start records the guard's starting
    /// dState here.
    /// </summary>
    public directionState prevDirection = directionState.down;

    public override void Start ()
    {
        base.Start();
        LOS = GetComponentInChildren<LineOfSight>();

        // A guard with no Actions stands still with line of sight on and never runs PatrolAI.
        if (Actions.Count == 0)
        {
            prevDirection = dState;
            EnableLOS();
            return;
        }
        patrolRoutine = StartCoroutine(PatrolAI());
    }

    private void LateUpdate ()
    {
        setAnimation();

        // While a bonk holds the override, the animation still updates but disturbance does not
        // decay.
        if (behaviorOverride)
        {
            return;
        }

        if (!isDisturbed && alert == null)
        {
            // Decays by one unit per second: from 1 it reaches 0 after one undisturbed second,
            // which then removes the curious asset and calls Resume.
            disturbed = Mathf.Clamp01(disturbed - Time.deltaTime);

            if (meter != null)
                meter.setMeter(disturbed / disturbThreshold);

            if (curious && disturbed == 0)
            {
                Destroy(curious);
                curious = null;

                Resume();
            }
        }
        
        isDisturbed = false;
    }

    public void Alert (Vector2 location)
    {
        alerted = true;
        StartCoroutine(Pathfind(location));
    }

    IEnumerator Pathfind (Vector2 location)
    {
        int moveNumber = 1; // should be 1
        // The path is recomputed every frame after the grid is regenerated, so the route follows
        // changes in blockers. Index 0 is skipped.
        List<TileNode> moves = PathGrid.Instance.GetPath(position, location, this);

        // The loop ends once moveNumber passes Count - 2, so the final node is never walked to.
        // With 5 nodes, nodes 1 to 3 are walked and the loop exits when moveNumber reaches 4.
        for (; moveNumber <= moves.Count - 2; )
        {
            PathGrid.Instance.GeneratePathGrid();

            moves = PathGrid.Instance.GetPath(position, location, this);

            // Advances to the next node only once the guard is within 0.1 units of the current
            // one.
            if (Vector2.Distance(moves[moveNumber].position, position) < 0.1f)
                moveNumber++;

            if (!moving)
            {
                MoveTo(moves[moveNumber].position);
            }

            yield return null;
        }

        // On arrival the guard faces the target and starts confusion. Clearing alerted lets
        // PatrolAI's move branch run again.
        aState = animState.idle;
        Look((location - (Vector2)transform.position).normalized);
        Confusion();
        alerted = false;
    }

    //stop all Coroutines in patrol
    public void StopPatrol ()
    {
        // Clearing the reference is what lets Recover know it must start PatrolAI again.
        if (patrolRoutine != null)
            StopCoroutine(patrolRoutine);

        patrolRoutine = null;
    }

    public void Disturb ()
    {
        // A guard already at the threshold ignores further calls.
        if (disturbed >= disturbThreshold)
            return;

        if (GameManager.GetGameState() != GameManager.gameState.play)
            return;
        
        // Because the level jumps straight to the threshold, the check below is always true once
        // the guards above pass, so one call in the play state ends the game.
        disturbed = disturbThreshold;

        if (curious == null)
        {
            SoundManager.PlaySound(SoundManager.SoundType.curious);
            // Indicators sit 8 units above the guard.
            curious = GameManager.CreateAsset(GameManager.assetType.curious, transform.position + new Vector3(0, 8, transform.position.z));
        }
        
        if (disturbed >= disturbThreshold)
        {
            StageInfo.Lightup();
            GameManager.SetGameState(GameManager.gameState.lose);
            Destroy(curious);
            SoundManager.PlaySound(SoundManager.SoundType.alert);
            alert = GameManager.CreateAsset(GameManager.assetType.alert, transform.position + new Vector3(0, 8, transform.position.z));
        }
            
        isDisturbed = true;
    }

    public void DisableLOS ()
    {
        LOS.gameObject.SetActive(false);
    }
    public void EnableLOS ()
    {
        LOS.gameObject.SetActive(true);
    }

    /// <summary>
    /// Replaces any existing curious asset with a fresh one and plays the curious sound again.
    /// </summary>
    public void Curious ()
    {
        if (curious != null)
        {
            Destroy(curious.gameObject);
        }
        curious = null;

        SoundManager.PlaySound(SoundManager.SoundType.curious);
        aState = animState.idle;
        StopOverride(); //for convenience sake.
        curious = GameManager.CreateAsset(GameManager.assetType.curious, transform.position + new Vector3(0, 8, 0));
    }

    public void Recover ()
    {
        Destroy(curious);
        curious = null;

        // Patrolling guards go back to the walk animation; stationary guards go idle facing
        // prevDirection.
        if (Actions.Count > 0)
            aState = animState.walk;
        else
        {
            aState = animState.idle;
            dState = prevDirection;
        }

        setAnimation();
        EnableLOS();

        // The patrol is restarted here because a bonk stops it through StopPatrol; a guard with
        // no Actions has none to restart.
        if (patrolRoutine == null && Actions.Count > 0)
            patrolRoutine = StartCoroutine(PatrolAI());

        Resume();
    }

    public void Confusion ()
    {
        // Only one confusion routine runs at a time; repeated calls while it runs do nothing.
        if (confuseRoutine == null)
            confuseRoutine = StartCoroutine(iConfusion());
    }
    IEnumerator iConfusion ()
    {
        // Timeline: 3 s wait, curious shown, 0.25 s, look left, 0.5 s, look right, 0.5 s, then
        // Recover, for 4.25 s in total.
        yield return new WaitForSeconds(3);

        Curious();

        yield return new WaitForSeconds(0.25f);
        Look(new Vector2(-1, 0));
        yield return new WaitForSeconds(0.5f);
        Look(new Vector2(1, 0));
        yield return new WaitForSeconds(0.5f);

        Recover();
        // Ends the override that iBonk set, so LateUpdate decays disturbance again.
        behaviorOverride = false;
        confuseRoutine = null;
    }

    public void StopConfusion ()
    {
        // Acts only while a confusion routine is running; otherwise nothing is reset.
        if (confuseRoutine != null)
        {
            StopCoroutine(confuseRoutine);
            if (curious != null)
                Destroy(curious);

            Resume();
            alerted = false;
        } else
            return;

        confuseRoutine = null;
    }

    IEnumerator PatrolAI ()
    {
        List<TileNode> moves = new List<TileNode>();

        // Runs once per frame for as long as the coroutine lives; only StopPatrol ends it.
        while (true)
        {
            // In the menu or a textbox the guard's animation is frozen and no step is started.
            if (GameManager.GetGameState() == GameManager.gameState.menu || GameManager.GetGameState() == GameManager.gameState.textbox)
            {
                anim.speed = 0;
                yield return null;
                continue;
            }

            // While confused the patrol is held in place, so PatrolAI and iConfusion never both
            // drive movement.
            if (confuseRoutine != null)
            {
                anim.speed = 0;
                yield return null;
                continue;
            }

            anim.speed = 1;

            // A new step starts only when the previous move has finished, the guard is undisturbed
            // and it is not chasing an alert.
            if (!moving && disturbed == 0 && !alerted)
            {
                aState = animState.idle;
                Action move = Actions[action];

                // Within 0.1 units of the Action's point counts as arrived. The guard faces the
                // Action's direction, waits its Pause and advances the index. With 3 Actions,
                // index 2 wraps to 0.
                if (Vector2.Distance(move.MoveTo, position) < 0.1f)
                {
                    //finish action
                    PathGrid.Instance.GeneratePathGrid();
                    Look(convertFacingToVector(move.Facing));
                    if(move.Pause > 0)
                        yield return new WaitForSeconds(move.Pause);

                    action++;

                    if (action >= Actions.Count)
                        action = 0;
                }
                else
                {
                    //check if theres a collision between current place and where youre going

                    PathGrid.Instance.GeneratePathGrid();
                    // Only moves[1], the next tile on the path, is used; the path is rebuilt on
                    // every step.
                    moves = PathGrid.Instance.GetPath(position, Actions[action].MoveTo, this);

                    // If the next tile is blocked, the guard gives up on this Action and moves on
                    // to the next one instead of waiting.
                    if (CheckCollision((moves[1].position - (Vector2)position).normalized))
                    {
                        action++;
                        if (action >= Actions.Count)
                            action = 0;

                        yield return null;
                        continue;
                    }

                    MoveTo(moves[1].position);
                }
            }
            else if (disturbed > 0)
            {
                // Any remaining disturbance halts the guard in place until it decays to 0.
                Stop();
                aState = animState.idle;
            }

            yield return null;
        }
    }

    /// <summary>
    /// The right state with a flipped sprite means facing left. Any other state falls back to down.
    /// </summary>
    public Vector2 getFacingAsVector ()
    {
        switch (dState)
        {
            case directionState.up:
                return new Vector2(0, 1);
            case directionState.right:
                if (rend.flipX == true)
                    return new Vector2(-1, 0);
                return new Vector2(1, 0);
            case directionState.down:
                return new Vector2(0, -1);
        }

        return new Vector2(0, -1);
    }

    /// <summary>
    /// Maps an Action's facing to a unit vector; any unlisted value falls back to down.
    /// </summary>
    public Vector2 convertFacingToVector (Action.facingDirection dState)
    {
        switch (dState)
        {
            case Action.facingDirection.up:
                return new Vector2(0, 1);
            case Action.facingDirection.right:
                return new Vector2(1, 0);
            case Action.facingDirection.left:
                return new Vector2(-1, 0);
            case Action.facingDirection.down:
                return new Vector2(0, -1);
        }

        return new Vector2(0, -1);
    }
}
