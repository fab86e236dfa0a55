/*
 * When a pointer is released on an interactable, active Selectable, blocks the game's input for
 * 0.2 seconds (1f / 5f) through GameManager.
 */
using GarnoNo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Selectable))]
public class InputDisabler : RGMonoBehaviour, IPointerUpHandler
{
    private Selectable _selectable;

    private Selectable selectable
    {
        // RequireComponent guarantees the Selectable exists; it is cached after the first lookup.
        get { return _selectable ?? (_selectable = GetComponent<Selectable>()); }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (selectable.interactable && gameObject.activeInHierarchy)
        {
            
            GameManager.Instance.DisableInputForAWhile(1f / 5f);
        }
    }
}
