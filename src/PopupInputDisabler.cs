/*
 * Popup that schedules its own close after the given lifetime when Init is called.
 */
using GarnoNo;
using GarnoNo.Popup;
using UnityEngine;

public class PopupInputDisabler : PopupBase
{
    public void Init(float lifetime)
    {
        Close(lifetime);
    }
}
