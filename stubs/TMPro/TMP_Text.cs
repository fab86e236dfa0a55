// Stand-in for TextMesh Pro's TMP_Text and TextMeshProUGUI (TMPro), no engine here: text and its style as plain data, no drawing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro;

public abstract class TMP_Text : MaskableGraphic
{
    [SerializeField] protected string m_text = string.Empty;

    public virtual string text
    {
        get { return m_text; }
        set { m_text = value; }
    }

    public float alpha
    {
        get { return color.a; }
        set
        {
            var c = color;
            c.a = value;
            color = c;
        }
    }
}

public class TextMeshProUGUI : TMP_Text
{
}
