using UnityEngine;

/// <summary>
/// Plays the clips of a RetroAnimationGroup onto the SpriteRenderer at FPS times speed; a clip
/// that ends loops, goes on to its Transition, or holds its last frame.
/// </summary>
public class RetroAnimator : MonoBehaviour
{
    public RetroAnimationGroup Animations;
    public float speed = 1;
    public RetroAnimation CurrentAnimation;
    SpriteRenderer rend;
    int frame;
    float timer;

    void Awake()
    {
        rend = GetComponent<SpriteRenderer>();
        if (CurrentAnimation == null && Animations.Animations.Count > 0)
            CurrentAnimation = Animations.Animations[0];
    }

    /// <summary>
    /// The clip already playing keeps its frame.
    /// </summary>
    public void Play(string name)
    {
        Play(name, false);
    }

    /// <summary>
    /// Restart plays the clip from frame 0 even when it is already playing.
    /// </summary>
    public void Play(string name, bool restart)
    {
        RetroAnimation clip = Animations.Animations.Find(a => a.name == name);
        if (clip == null)
        {
            Debug.LogWarning("No animation " + name + " on " + this.name);
            return;
        }
        if (clip != CurrentAnimation || restart)
        {
            CurrentAnimation = clip;
            SetFrame(0, true);
        }
    }

    /// <summary>
    /// Show draws the frame at once rather than at the next step.
    /// </summary>
    public void SetFrame(int Frame, bool Show)
    {
        frame = Frame;
        timer = 0;
        if (Show)
            Draw();
    }

    void Update()
    {
        if (CurrentAnimation == null || CurrentAnimation.Frames.Count == 0)
            return;
        timer += Time.deltaTime * CurrentAnimation.FPS * speed;
        while (timer >= 1)
        {
            timer -= 1;
            if (frame + 1 < CurrentAnimation.Frames.Count)
                frame++;
            else if (CurrentAnimation.Loop)
                frame = 0;
            else if (CurrentAnimation.Transition != null)
            {
                CurrentAnimation = CurrentAnimation.Transition;
                frame = 0;
            }
        }
        Draw();
    }

    void Draw()
    {
        if (rend != null && frame < CurrentAnimation.Frames.Count)
            rend.sprite = CurrentAnimation.Frames[frame];
    }
}
