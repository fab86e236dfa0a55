// Stand-in for Unity's Toggle (UnityEngine.UI), no engine here: isOn raises onValueChanged when it changes; a click flips it.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

/// <summary>
/// Unlike Unity's Toggle, this has no ToggleGroup and no Submit handling; only a left click flips
/// isOn.
/// </summary>
public class Toggle : Selectable, IPointerClickHandler
{
    [Serializable]
    public class ToggleEvent : UnityEvent<bool>
    {
    }

    [SerializeField] private bool m_IsOn;

    public ToggleEvent onValueChanged = new ToggleEvent();

    public bool isOn
    {
        get { return m_IsOn; }
        set { Set(value, true); }
    }

    private void Set(bool value, bool sendCallback)
    {
        if (m_IsOn == value)
        {
            return;
        }
        m_IsOn = value;
        if (sendCallback)
        {
            (onValueChanged ??= new ToggleEvent()).Invoke(m_IsOn);
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }
        if (!IsActive() || !IsInteractable())
        {
            return;
        }
        isOn = !isOn;
    }
}
