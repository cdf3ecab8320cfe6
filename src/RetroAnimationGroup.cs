/*
 * Stores a list of animation assets as one ScriptableObject asset.
 */
using System.Collections.Generic;
using UnityEngine;

public class RetroAnimationGroup : ScriptableObject
{
    public List<RetroAnimation> Animations = new List<RetroAnimation>();
}
