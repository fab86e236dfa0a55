/*
 * Popup type with no behavior of its own beyond PopupBase.
 */
using GarnoNo.Popup;
using UnityEngine;

public class PopupLoading : PopupBase
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
