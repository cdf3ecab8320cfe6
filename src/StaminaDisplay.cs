using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's stamina bar, filled 0 to 1.
/// </summary>
public class StaminaDisplay : MonoBehaviour
{
    public void SetLevel(float level)
    {
        GetComponent<Image>().fillAmount = level;
    }
}
