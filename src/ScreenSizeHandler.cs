using GarnoNo;
using UnityEngine;

public class ScreenSizeHandler : RGMonoBehaviour
{
    [SerializeField] RectTransform mainCanvas;
    
    void Start()
    {
        var sizeDelta = mainCanvas.sizeDelta;
        // On canvases taller than 1334, trims the excess equally top and bottom; e.g. 1624 tall
        // trims 145 each side.
        if (sizeDelta.y > 1334)
        {
            float excess = sizeDelta.y - 1334;
            rectTransform.offsetMax = new Vector2(0, -(excess / 2));
            rectTransform.offsetMin = new Vector2(0, excess / 2);
        }
    }
}
