// Stand-in for Unity's ScrollRect (UnityEngine.UI), no engine here: the content's anchoredPosition is the scroll; onValueChanged fires in LateUpdate when it moved.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class ScrollRect : UIBehaviour
{
    [Serializable]
    public class ScrollRectEvent : UnityEvent<Vector2>
    {
    }

    [SerializeField] private RectTransform m_Content;
    [SerializeField] private RectTransform m_Viewport;
    [SerializeField] private bool m_Horizontal = true;
    [SerializeField] private bool m_Vertical = true;
    [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

    private Vector2 m_PrevPosition;
    private bool m_HasPrev;

    public RectTransform content
    {
        get { return m_Content; }
        set { m_Content = value; }
    }

    public ScrollRectEvent onValueChanged
    {
        get { return m_OnValueChanged ??= new ScrollRectEvent(); }
        set { m_OnValueChanged = value; }
    }

    private RectTransform ViewRect
    {
        get { return m_Viewport != null ? m_Viewport : transform as RectTransform; }
    }

    // How far the content can move on each axis: its size beyond the view's (sizeDelta as the size).
    private Vector2 HiddenLength
    {
        get
        {
            var view = ViewRect;
            Vector2 viewSize = view != null ? view.sizeDelta : Vector2.zero;
            Vector2 contentSize = m_Content != null ? m_Content.sizeDelta : Vector2.zero;
            return new Vector2(Mathf.Max(0, contentSize.x - viewSize.x), Mathf.Max(0, contentSize.y - viewSize.y));
        }
    }

    // Horizontal: 0 is the left end (content at x 0), 1 the right end (content moved left).
    public float horizontalNormalizedPosition
    {
        get
        {
            float hidden = HiddenLength.x;
            if (m_Content == null || hidden <= 0)
            {
                return 0;
            }
            return Mathf.Clamp01(-m_Content.anchoredPosition.x / hidden);
        }
        set
        {
            if (m_Content == null)
            {
                return;
            }
            var p = m_Content.anchoredPosition;
            m_Content.anchoredPosition = new Vector2(-Mathf.Clamp01(value) * HiddenLength.x, p.y);
        }
    }

    // Vertical: 1 is the top (content at y 0), 0 the bottom (content moved up).
    public float verticalNormalizedPosition
    {
        get
        {
            float hidden = HiddenLength.y;
            if (m_Content == null || hidden <= 0)
            {
                return 1;
            }
            return Mathf.Clamp01(1 - m_Content.anchoredPosition.y / hidden);
        }
        set
        {
            if (m_Content == null)
            {
                return;
            }
            var p = m_Content.anchoredPosition;
            m_Content.anchoredPosition = new Vector2(p.x, (1 - Mathf.Clamp01(value)) * HiddenLength.y);
        }
    }

    public Vector2 normalizedPosition
    {
        get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
        set
        {
            horizontalNormalizedPosition = value.x;
            verticalNormalizedPosition = value.y;
        }
    }

    // Stand-in only (not Unity's): what a drag on the list does, for the player's `send`: moves
    // the content by the given pixels along the scroll axis (vertical if enabled), within bounds.
    public void ScrollBy(float pixels)
    {
        if (m_Content == null)
        {
            return;
        }
        var hidden = HiddenLength;
        var p = m_Content.anchoredPosition;
        if (m_Vertical)
        {
            p.y = Mathf.Clamp(p.y + pixels, 0, hidden.y);
        }
        else if (m_Horizontal)
        {
            p.x = Mathf.Clamp(p.x - pixels, -hidden.x, 0);
        }
        m_Content.anchoredPosition = p;
    }

    protected virtual void OnEnable()
    {
        m_HasPrev = false;
    }

    // As Unity does after layout: a moved content raises onValueChanged with the normalized position.
    protected virtual void LateUpdate()
    {
        if (m_Content == null)
        {
            return;
        }
        Vector2 pos = m_Content.anchoredPosition;
        if (m_HasPrev && pos != m_PrevPosition)
        {
            m_PrevPosition = pos;
            onValueChanged.Invoke(normalizedPosition);
            return;
        }
        m_PrevPosition = pos;
        m_HasPrev = true;
    }
}
