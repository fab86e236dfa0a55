// Stand-in for Unity's Image (UnityEngine.UI), no engine here: sprite and fill settings as plain data.
namespace UnityEngine.UI;

public class Image : MaskableGraphic
{
    public enum Type
    {
        Simple,
        Filled
    }

    [Range(0, 1)] [SerializeField] private float m_FillAmount = 1.0f;

    public Sprite sprite { get; set; }
    public Type type { get; set; } = Type.Simple;
    public bool preserveAspect { get; set; }

    public float fillAmount
    {
        get { return m_FillAmount; }
        set { m_FillAmount = Mathf.Clamp01(value); }
    }
}
