// Stand-in for Unity's RectTransform (no engine here): UI layout values kept as plain data; offsets derived from them as Unity does.
namespace UnityEngine;

public class RectTransform : Transform
{
    internal RectTransform()
    {
    }

    public Vector2 anchoredPosition { get; set; } = Vector2.zero;
    public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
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
}
