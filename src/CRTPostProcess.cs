using UnityEngine;

/// <summary>
/// The screen effect, on while enabled; it starts as the save's effects setting says.
/// </summary>
public class CRTPostProcess : MonoBehaviour
{
    void Start()
    {
        enabled = Save.Instance.Data.m_Effects;
    }
}
