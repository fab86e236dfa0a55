// Stand-in for TextMesh Pro's TMP_InputField (TMPro), no engine here: the text the player typed; a change raises onValueChanged.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro;

public class TMP_InputField : Selectable
{
    [Serializable]
    public class OnChangeEvent : UnityEvent<string>
    {
    }

    [SerializeField] protected string m_Text = string.Empty;
    [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

    public string text
    {
        get { return m_Text; }
        set { SetText(value, true); }
    }

    public OnChangeEvent onValueChanged
    {
        get { return m_OnValueChanged ??= new OnChangeEvent(); }
        set { m_OnValueChanged = value; }
    }

    private void SetText(string value, bool sendCallback)
    {
        value ??= string.Empty;
        if (m_Text == value)
        {
            return;
        }
        m_Text = value;
        if (sendCallback)
        {
            onValueChanged.Invoke(m_Text);
        }
    }

    // Stand-in only (not Unity's): what typing into the field and leaving it does, for the
    // player's `send`: sets the text (raising onValueChanged).
    public void EndEdit(string input)
    {
        if (!IsActive() || !IsInteractable())
        {
            return;
        }
        text = input;
    }
}
