/*
 * Sets a UI Image's fill amount, fetching the Image on first use, and can destroy itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class CircleMeter : MonoBehaviour
{
    Image image;
    public void setMeter(float val)
    {
        if(image == null)
        {
            image = GetComponent<Image>();
        }
        image.fillAmount = val;
    }
    public void Remove()
    {
        Destroy(gameObject);
    }
}
