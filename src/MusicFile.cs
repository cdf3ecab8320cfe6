using UnityEngine;

/// <summary>
/// A track: the intro plays once, then the loop, repeating when repeat is set.
/// </summary>
[System.Serializable]
public class MusicFile
{
    public AudioClip intro;
    public AudioClip loop;
    public bool repeat = true;
}
