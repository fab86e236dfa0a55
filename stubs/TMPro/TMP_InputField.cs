// Stand-in for TextMesh Pro's TMP_InputField (TMPro), no engine here: the text the player typed; a change raises onValueChanged, EndEdit raises onEndEdit.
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

    [Serializable]
    public class SubmitEvent : UnityEvent<string>
    {
    }

    [SerializeField] protected string m_Text = string.Empty;
    [SerializeField] protected TMP_Text m_TextComponent;
    [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
    [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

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

    public SubmitEvent onEndEdit
    {
        get { return m_OnEndEdit ??= new SubmitEvent(); }
        set { m_OnEndEdit = value; }
    }

    private void SetText(string value, bool sendCallback)
    {
        value ??= string.Empty;
        if (m_Text == value)
        {
            return;
        }
        m_Text = value;
        if (m_TextComponent != null)
        {
            m_TextComponent.text = value;
        }
        if (sendCallback)
        {
            onValueChanged.Invoke(m_Text);
        }
    }

    // Stand-in only (not Unity's): what typing into the field and leaving it does, for the
    // player's `send`: sets the text (raising onValueChanged) and raises onEndEdit.
    public void EndEdit(string input)
    {
        if (!IsActive() || !IsInteractable())
        {
            return;
        }
        text = input;
        onEndEdit.Invoke(m_Text);
    }
}
