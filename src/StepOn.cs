using UnityEngine;

/// <summary>
/// Extends Solid with an overridable Step hook whose base version does nothing.
/// </summary>
public class StepOn : Solid
{
    public virtual void Step()
    {

    }
}
