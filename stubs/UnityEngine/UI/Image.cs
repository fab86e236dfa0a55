// Stand-in for Unity's Image (UnityEngine.UI), no engine here: sprite and fill settings as plain data.
namespace UnityEngine.UI;

public class Image : MaskableGraphic
{
    public enum Type
    {
        Simple,
        Filled
    }

    [SerializeField] private Sprite m_Sprite;
    [SerializeField] private Type m_Type = Type.Simple;
    [SerializeField] private bool m_PreserveAspect;
    [Range(0, 1)] [SerializeField] private float m_FillAmount = 1.0f;

    public Sprite sprite
    {
        get { return m_Sprite; }
        set { m_Sprite = value; }
    }

    public Type type
    {
        get { return m_Type; }
        set { m_Type = value; }
    }

    public bool preserveAspect
    {
        get { return m_PreserveAspect; }
        set { m_PreserveAspect = value; }
    }

    public float fillAmount
    {
        get { return m_FillAmount; }
        set { m_FillAmount = Mathf.Clamp01(value); }
    }
}
