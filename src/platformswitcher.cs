/*
 * Picks the button prompt sprite for a confirm or cancel hint each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class platformswitcher : MonoBehaviour
{
    public Sprite abutton;
    public Sprite bbutton;
    public enum function
    {
        cancel,
        confirm
    }
    public function assignment;
    private void OnEnable()
    {
        Image img = GetComponent<Image>();

        // On Switch the two sprites swap roles: cancel shows abutton and confirm shows bbutton.
        // Other platforms show bbutton for cancel and abutton for confirm.
        if(Application.platform == RuntimePlatform.Switch)
        {
            switch (assignment)
            {
                case function.cancel:
                    img.sprite = abutton;
                    break;
                case function.confirm:
                    img.sprite = bbutton;
                    break;
            }
        }
        else
        {
            switch (assignment)
            {
                case function.cancel:
                    img.sprite = bbutton;
                    break;
                case function.confirm:
                    img.sprite = abutton;
                    break;
            }
        }
    }
}
