/*
 * Handles the player: grid movement in 16-unit tiles, running on stamina, hiding, dragging
 * pushable objects, and interacting with or bonking guards. Update picks an idle animation from
 * the current state, then dispatches to a control handler chosen by game state. PlayControls reads
 * Rewired buttons and calls Move, which starts one iMove coroutine per tile and refuses new moves
 * while moveRoutine is set. CheckCollision and CheckForSolids probe the point one tile ahead,
 * ignoring the grabbed object. Hiding puts the game in the pause state until the concealing
 * animation finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using System.Linq;

public class Player : Entity
{
    public SpriteRenderer discardedGift;
    public StaminaDisplay staminaDisplay;

    public float runMultiplier = 2.0f;
    /// <summary>
    /// Time values in seconds. Full stamina lasts 1 s of running, and refills from empty over 1 s
    /// after a 0.25 s pause.
    /// </summary>
    public const float staminaConsumeRate = 1.0f;
    public const float staminaRefillRate = 1.0f;
    public const float staminaRefillCooldown = 0.25f;
    float stamina = 1.0f;
    float refillCooldown = staminaRefillCooldown;
    bool isRunning;
    public MeshRenderer lightMesh;
    public Texture deathLightSprite;
    bool concealing;
    /// <summary>
    /// -1 while pulling and 1 while pushing; Move sets it and Update uses it for the idle
    /// animation.
    /// </summary>
    int pushpull;
    public PushableSolid grabbing;
    /// <summary>
    /// Holds the running bonk so Bonk cannot start a second one.
    /// </summary>
    Coroutine BonkRoutine;

    public override void Start ()
    {
        base.Start();
    }

    /// <summary>
    /// The enum values are cast to int and used as Rewired action ids, so their order must match
    /// those ids: Up is 0 and Run is 7.
    /// </summary>
    public enum buttons
    {
        Up,
        Right,
        Down,
        Left,
        Pause,
        Confirm,
        Cancel,
        Run
    }

    /// <summary>
    /// Drops a copy of the discarded gift sprite where the player stands; iReveal makes it blink
    /// and then destroys it.
    /// </summary>
    public void Reveal ()
    {
        concealed = false;
        SpriteRenderer newgift = Instantiate(discardedGift);
        newgift.transform.position = transform.position;

        SoundManager.PlaySound(SoundManager.SoundType.door_open);
        StartCoroutine(iReveal(newgift));
    }

    IEnumerator iReveal(SpriteRenderer gift)
    {
        // After a 1 s wait the do-while toggles the sprite 11 times, with counter running from 1
        // to 11, 0.1 s apart, and then destroys it.
        int counter = 0;
        yield return new WaitForSeconds(1);
        do
        {
            counter++;
            gift.enabled = !gift.enabled;
            yield return new WaitForSeconds(0.1f);
        } while (counter <= 10);
        Destroy(gift.gameObject);
    }

    public override void Update ()
    {
        base.Update();

        // Once the fail animation is set, input and idle updates stop for good.
        if (aState == animState.fail)
            return;

        if (!moving)
        {
            if (grabbing != null)
            {
                if (pushpull < 0)
                {
                    aState = animState.pull_idle;
                }
                else
                {
                    aState = animState.push_idle;
                }
            }
            else if (concealed)
            {
                aState = animState.concealed_idle;

            }
            else
                aState = animState.idle;
        }

        switch (GameManager.GetGameState())
        {
            case GameManager.gameState.play:
                PlayControls();
                break;

            case GameManager.gameState.textbox:
                TextControls();
                break;

            case GameManager.gameState.menu:
                MenuControls();
                break;

            case GameManager.gameState.pause:
                // While paused for hiding, this tracks whether the concealing animation is still
                // playing. On the first frame it is not, the game goes back to play.
                if (anim.CurrentAnimation.name.Contains(animState.concealing.ToString()))
                {
                    concealing = true;
                }
                else
                {
                    if (concealing)
                    {
                        GameManager.SetGameState(GameManager.gameState.play);
                        StopOverride();
                    }
                    concealing = false;
                }
                break;

            case GameManager.gameState.lose:
                LoseControls();
                break;
        }

    }

    
    public void PlayControls ()
    {
        //1. gets input
        Rewired.Player rPlayer = InputManager.Controller;
        // Without a controller no input is read this frame, and stamina neither drains nor
        // refills.
        if (rPlayer == null)
            return;
        
        Solid interactedSolid = null;

        //adjust movement
        if (rPlayer.GetButton((int)buttons.Up))
        {
            Move(new Vector2(0,1));
        }
        else if (rPlayer.GetButton((int)buttons.Right))
        {
            Move(new Vector2(1, 0));
        }
        else if (rPlayer.GetButton((int)buttons.Down))
        {
            Move(new Vector2(0, -1));
        }
        else if (rPlayer.GetButton((int)buttons.Left))
        {
            Move(new Vector2(-1, 0));
        }

        if (rPlayer.GetButtonDown((int)buttons.Confirm))
        {
            // Interaction targets whatever Solid stands one tile ahead in the facing direction.
            interactedSolid = CheckForSolids(direction, false);

            if (interactedSolid != null)
            {
                HandleInteraction(interactedSolid);

            }
        }

        if (rPlayer.GetButtonUp((int)buttons.Confirm) && grabbing != null)
        {
            grabbing.Release(this);
        }

        //hide, or come out of hiding
        if (rPlayer.GetButtonDown((int)buttons.Cancel) && !moving && grabbing == null)
        {
            if (concealed)
            {
                Reveal();
            }
            else
            {
                concealed = true;
                GameManager.SetGameState(GameManager.gameState.pause);
                PlayAnimation(animState.concealing);
            }
        }

        //1.2 if you press Pause
        if (rPlayer.GetButtonDown((int)buttons.Pause))
        {
            UIController.Pause();
        }

        //check stamina
        if (rPlayer.GetButton((int)buttons.Run) && grabbing == null && stamina > 0 && moveRoutine != null ) //moveroutine errors on grab next to door
        {
            stamina -= Time.deltaTime / staminaConsumeRate;
            refillCooldown = staminaRefillCooldown;
            isRunning = true;
        }
        else
        {
            isRunning = false;
            if(refillCooldown > 0)
            {
                refillCooldown -= Time.deltaTime;
            }
            else
                stamina += Time.deltaTime / staminaRefillRate;
        }

        //max stamina
        stamina = Mathf.Clamp01(stamina);

        //update bar
        staminaDisplay.SetLevel(stamina);
    }

    public void Grab (PushableSolid ps)
    {
        grabbing = ps;
    }

    public void Release ()
    {
        grabbing = null;
    }

    void TextControls ()
    {
        Rewired.Player rPlayer = InputManager.Controller;
        if (rPlayer == null)
            return;

        // Confirm closes the current textbox; no other input is read in this state.
        if (rPlayer.GetButtonDown((int)buttons.Confirm))
        {
            UIController.RemoveTextbox();
            return;
        }
    }

    void MenuControls ()
    {
        //Do stuff for menu??? mostly just to prevent Play controls from happening.
    }

    void LoseControls ()
    {
        // Only the first frame of the lose state switches to the fail animation and the death
        // light texture.
        if (aState != animState.fail)
        {
            aState = animState.fail;
            lightMesh.material.SetTexture("_MainTex", deathLightSprite);
        }
    }

    void HandleInteraction (Solid solid)
    {
        // Pressing confirm on a guard bonks it instead of using it.
        Patrol guard = solid.GetComponent<Patrol>();
        if (guard != null)
        {
            Bonk(guard);
            return;
        }
        solid.Use(this);
    }

    void Bonk (Patrol p)
    {
        if (BonkRoutine == null)
            BonkRoutine = StartCoroutine(iBonk(p));
    }

    IEnumerator iBonk (Patrol p)
    {
        //if guard is already stunned or flattened
        if (p.anim.CurrentAnimation.name.Contains(animState.stunned.ToString()) || p.anim.CurrentAnimation.name.Contains(animState.flattened.ToString()))
        {
            // Cleared a frame later, once Bonk has stored this routine, so a later bonk can start.
            yield return null;
            BonkRoutine = null;
            yield break;
        }
        
        // The bonk counts as violence in the save data. It then halts both characters, cancels the
        // guard's patrol and confusion and sets behaviorOverride so the guard's LateUpdate stops
        // decaying disturbance.
        Save.Instance.Data.AddViolence();
        Stop();
        p.Stop();
        p.StopPatrol();
        p.StopConfusion();

        p.behaviorOverride = true;

        // A hidden player is revealed first, which adds 0.2 s to the sequence.
        if (concealed)
        {
            Reveal();
            yield return new WaitForSeconds(0.2f);
        }

        // Timing: 0.05 s to the woosh, 0.2 s more to the shake, bash and flatten, 0.05 s to the
        // squeak, and 0.25 s before control returns.
        PlayAnimation(animState.hit);
        yield return new WaitForSeconds(0.05f);
        SoundManager.PlaySound(SoundManager.SoundType.woosh);

        yield return new WaitForSeconds(0.2f);
        CameraController.Shake(2, 0.2f);
        SoundManager.PlaySound(SoundManager.SoundType.bash);

        p.PlayAnimation(animState.flattened);
        p.DisableLOS();

        yield return new WaitForSeconds(0.05f);
        SoundManager.PlaySound(SoundManager.SoundType.squeak);

        yield return new WaitForSeconds(staminaRefillCooldown);
        StopOverride();
        Resume();

        // The guard's confusion then runs for 4.25 s and ends in Recover, which restarts its
        // patrol.
        p.Confusion();
        BonkRoutine = null;
    }

    public bool CheckPushPull (Vector2 dir)
    {
        // True only for moves along the facing axis, forward or backward, which are the only moves
        // allowed while grabbing.
        if (dir == direction || dir == -direction)
            return true;
        return false;
    }

    public bool isMoving ()
    {
        return moving;
    }

    public override void Move(Vector2 dir)
    {
        // A new move is ignored while a tile move is running, in the menu, during pauseMotion, or
        // while stunned.
        if(moveRoutine == null)
        {
            if (GameManager.GetGameState() == GameManager.gameState.menu || pauseMotion || aState == animState.stunned)
                return;

            if(grabbing == null || (grabbing != null && grabbing.CanDrag(dir)))
            {
                if(grabbing != null && CheckPushPull(dir))
                {
                    // Sets push or pull from which side the object is on. With the player at x=0,
                    // the object at x=16 and dir (1,0), Sign(-16)=-1 differs from 1, so it pushes.
                    // With the object above at y=16 and dir (0,-1), Sign(16)=1 differs from -1, so
                    // it pulls.
                    if (grabbing.position.x != position.x)
                    {
                        if (Mathf.Sign(position.x - grabbing.position.x) != Mathf.Sign(dir.x))
                        {
                            pushpull = 1;
                        }
                        else
                        {
                            anim.SetFrame(0, true);
                            pushpull = -1;
                        }
                    } else if (Mathf.Sign(grabbing.position.y - position.y) != Mathf.Sign(dir.y))
                    {
                        anim.SetFrame(0, true);
                        pushpull = -1;
                    }
                    else
                    {
                        pushpull = 1;
                    }
                        
                    
                    // The drag is refused if the player's own destination tile is blocked, apart
                    // from the grabbed object.
                    if (CheckCollision(dir))
                        return;

                    if (CheckForSolids(dir) != null)
                        return;

                    grabbing.Drag(dir);
                }
                else if (grabbing != null) //just added trying to stop running
                {
                    return;
                }

                direction = dir;

                // Facing and flip change only when not grabbing, so the sprite keeps facing the
                // object while dragging.
                if(grabbing == null)
                {
                    // Left moves flip the sprite; right or vertical moves unflip it. Both
                    // horizontal sides share the right state.
                    if (direction.x < 0.0f)
                    {
                        Flip(true);
                    }
                    else if (direction.x > 0.0f || direction.y != 0)
                    {
                        Flip(false);
                    }
                    if(direction.x != 0)
                        dState = directionState.right;
                    else if (direction.y > 0)
                        dState = directionState.up;
                    else if (direction.y < 0)
                        dState = directionState.down;

                    if (CheckCollision(direction))
                        return;

                    if (CheckForSolids(direction) != null)
                        return;
                }
                
                moving = true;

                if (grabbing != null)
                {
                    if(pushpull < 0)
                        aState = animState.pull;
                    else
                        aState = animState.push_walk;
                }
                else
                {
                    if (concealed == false)
                        aState = animState.walk;
                    else
                        aState = animState.concealed_walk;
                }

                float newSpeed = speed;

                // Dragging moves at the grabbed object's speed instead of the player's.
                if (grabbing != null)
                    newSpeed = grabbing.speed;

                moveRoutine = StartCoroutine(iMove(direction, newSpeed));
            }
        }
    }

    protected override IEnumerator iMove(Vector3 direction, float moveSpeed = -1)
    {
        // -1 marks "use the player's speed".
        if(moveSpeed == -1)
            moveSpeed = speed;

        Vector3 startPos = position;
        // One move covers exactly one 16-unit tile.
        Vector3 endPos = position + direction * 16f;

        // progress is the fraction of the tile covered and grows by moveSpeed per second. At speed
        // 4 a tile takes 0.25 s, or 0.125 s running with the default multiplier of 2.
        float progress = 0;

        while ((Vector2)position != (Vector2)endPos)
        {
            // Motion freezes in the menu, or during pauseMotion unless the hit animation is
            // playing.
            if (GameManager.GetGameState() == GameManager.gameState.menu || (pauseMotion && !anim.CurrentAnimation.name.Contains("hit")))
            {
                anim.speed = 0;
                yield return null;
                continue;

            }

            if (grabbing == null && isRunning == true)
            {
                progress += moveSpeed * runMultiplier * Time.deltaTime;
                anim.speed = animSpeed * 1.5f;
            }
            else
            {
                progress += moveSpeed * Time.deltaTime;
                anim.speed = animSpeed;
            }

            // Clamp01 makes the lerp land exactly on endPos, which is what ends the loop.
            position = Vector3.Lerp(startPos, endPos, Mathf.Clamp01(progress));
            position.z = position.y * 0.001f; //controls layering

            yield return null;
        }

        // After a drag the player waits 0.2 s before moveRoutine clears and a new move can start.
        if (grabbing != null)
            yield return new WaitForSeconds(0.2f);

        moving = false;
        moveRoutine = null;
    }


    protected override bool CheckCollision(Vector2 direction)
    {
        //prototype using overlap points

        Collider2D[] collider = Physics2D.OverlapPointAll((Vector2)position + direction * 16f);

        // Any collider other than the player's own, the grabbed object or a StepOn blocks the
        // tile. A StepOn is stepped on during the probe itself, even if a later collider in the
        // list blocks the move.
        foreach (Collider2D c in collider)
        {
            if (c.transform != transform)
            {

                PushableSolid ps = c.GetComponent<PushableSolid>();

                if (ps != null && ps == grabbing)
                {
                    continue;
                }
                else
                {
                    StepOn sO = c.GetComponent<StepOn>();

                    if (sO != null)
                    {
                        sO.Step();
                        continue;
                    }
                    return true;
                }
            }
        }
        return false;
    }

    protected override Solid CheckForSolids(Vector2 direction, bool checkForExit = false)
    {

        Vector2 checkToLocation = (Vector2)position + direction * 16f;
        Solid s = null;

        Collider2D[] col = Physics2D.OverlapPointAll(checkToLocation);
        List<Solid> solids = new List<Solid>();

        foreach (Collider2D c in col)
        {
            if (c.transform != transform)
            {
                PushableSolid ps = c.GetComponent<PushableSolid>();
                if (ps != null && ps == grabbing)
                    continue;

                if (c.GetComponent<StepOn>() != null) //skip over StepOn's
                    continue;

                s = c.GetComponent<Solid>();

                if (s != null)
                    solids.Add(s);
            }
        }
        // A Container or LightSwitch on the tile wins over other Solids. Otherwise the first Solid
        // found is used, and with none the result is null.
        foreach (Solid sol in solids)
        {
            if (sol.GetComponent<Container>() != null || sol.GetComponent<LightSwitch>() != null)
            {
                return sol;
            }
        }
        if (solids.Count > 0)
            return solids[0];

        return s;
    }

    public bool isConcealed ()
    {
        // Counts as hidden only while standing still.
        return !moving && concealed;
    }

    private void LateUpdate ()
    {
        setAnimation();
    }
}
