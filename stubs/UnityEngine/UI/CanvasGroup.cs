// Stand-in for Unity's CanvasGroup (namespace UnityEngine), no engine here: alpha and interaction flags as plain data.
namespace UnityEngine;

public sealed class CanvasGroup : Behaviour
{
    [SerializeField] private float m_Alpha = 1f;

    public float alpha
    {
        get { return m_Alpha; }
        set { m_Alpha = Mathf.Clamp01(value); }
    }

    public bool interactable { get; set; } = true;
    public bool blocksRaycasts { get; set; } = true;
}
