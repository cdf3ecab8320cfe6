/*
 * On platforms other than the Windows and macOS standalone players, shrinks the pause menu to 55
 * high and hides and removes its fourth option, doing so once per instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class menuCheckPlatform : MonoBehaviour
{
    public PauseMenu menu;
    bool quitRemoved = false;
    void OnEnable()
    {
        if (Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.OSXPlayer && !quitRemoved)
        {
            menu.GetComponent<RectTransform>().sizeDelta = new Vector2(menu.GetComponent<RectTransform>().sizeDelta.x, 55);
            menu.Options[3].gameObject.SetActive(false);
            menu.Options.RemoveAt(3);

            quitRemoved = true;
        }
    }
}
