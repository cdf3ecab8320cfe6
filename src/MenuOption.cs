/*
 * Highlights a menu entry: active turns its text yellow, and inactive turns it white unless it is
 * grey, so grey entries keep their colour.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class MenuOption : MonoBehaviour
{
    public int itemTag = -1;
    public TextMeshProUGUI text;
    public bool active;
    public void setActive(bool isActive)
    {
        active = isActive;
        if (isActive)
        {
            text.color = CommonColors.GetColor(CommonColors.colorName.Yellow);
        }
        else
        {
            if (text.color != CommonColors.GetColor(CommonColors.colorName.Grey))
                text.color = CommonColors.GetColor(CommonColors.colorName.White);
        }
    }
}
