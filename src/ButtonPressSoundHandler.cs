/*
 * Gives press feedback for a UI Selectable: a light haptic and a click sound on pointer down. Both
 * are skipped when the control is not interactable or is inactive in the hierarchy.
 */
using GarnoNo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GarnoNo.Haptic;

[RequireComponent(typeof(Selectable))]
public class ButtonPressSoundHandler : RGMonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	private Selectable _selectable;
	[SerializeField] private bool playPointerUpSound = true;

	private Selectable selectable
	{
		// Looks up the required Selectable on first use and caches it.
		get { return _selectable ?? (_selectable = GetComponent<Selectable>()); }
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (!selectable.interactable || !gameObject.activeInHierarchy)
			return;

		RubyHapticManager.Haptic(HapticTypes.LightImpact, false);
		SoundManager.PlaySound(AudioTypes.ButtonClick, 2f);
	}

    public void OnPointerUp(PointerEventData eventData)
    {
	    if (!selectable.interactable || !gameObject.activeInHierarchy || !playPointerUpSound)
		    return;
    }
}
