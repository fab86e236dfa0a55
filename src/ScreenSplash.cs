using GarnoNo;
using UnityEngine;

public class ScreenSplash : RGMonoBehaviour
{
    public void FadeOut()
    {
    }

    void OnColorUpdate(float val)
    {
        // Keeps the RGB and replaces only alpha, for fade callbacks.
        image.color = image.color.ChangeAlpha(val);
    }
}
