// Stand-in for Unity's RectTransform (no engine here): UI layout values kept as plain data; rect and offsets derived from them as Unity does.
namespace UnityEngine;

public class RectTransform : Transform
{
    internal RectTransform()
    {
    }

    public Vector2 anchoredPosition { get; set; } = Vector2.zero;
    public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
    public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

    public Vector2 offsetMin
    {
        get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
        set
        {
            var offset = value - (anchoredPosition - Vector2.Scale(sizeDelta, pivot));
            sizeDelta -= offset;
            anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
        }
    }

    public Vector2 offsetMax
    {
        get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
        set
        {
            var offset = value - (anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot));
            sizeDelta += offset;
            anchoredPosition += Vector2.Scale(offset, pivot);
        }
    }

    // The size of the parent's rect (a root rect stretches over the screen).
    Vector2 ParentSize()
    {
        if (parentRef is RectTransform p)
        {
            var r = p.rect;
            return new Vector2(r.width, r.height);
        }
        return new Vector2(Screen.width, Screen.height);
    }

    public Rect rect
    {
        get
        {
            var ps = ParentSize();
            var size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, ps);
            return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
        }
    }
}
