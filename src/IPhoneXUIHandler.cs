/*
 * Makes the attached rect taller by SizeDifference, once at Start, when Helper reports an iPhone
 * X.
 */
using GarnoNo;
using UnityEngine;

public class IPhoneXUIHandler : RGMonoBehaviour
{
    public float SizeDifference = 70f;

    private void Start()
    {
        if (Helper.IsIPhoneX)
        {
            rectTransform.sizeDelta += new Vector2 (0, SizeDifference);
        }
    }
}
