/*
 * Defines an editor-created animation asset: ordered sprites, a loop flag, a frame rate defaulting
 * to 13, and a follow-on animation.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Animation", menuName = "RetroAnimation/Create Animation", order = 1)]
public class RetroAnimation : ScriptableObject
{
    public List<Sprite> Frames = new List<Sprite>();
    public bool Loop;
    public float FPS = 13;
    public RetroAnimation Transition;
}
