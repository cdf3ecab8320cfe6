/*
 * Maps each menu colour name to an opaque RGB value; Program's ColorName compares text colours
 * against these.
 */
using UnityEngine;

/// <summary>
/// The menu text colours.
/// </summary>
public static class CommonColors
{
    public enum colorName
    {
        White,
        Yellow,
        Grey
    }

    public static Color GetColor(colorName Name)
    {
        switch (Name)
        {
            case colorName.Yellow:
                return new Color(1f, 0.85f, 0.2f);
            case colorName.Grey:
                return new Color(0.5f, 0.5f, 0.5f);
            // White and any value outside the enum land here.
            default:
                return new Color(1f, 1f, 1f);
        }
    }
}
