// Stand-in for Unity's Selectable (UnityEngine.UI), no engine here: interactable state and its target graphic.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class Selectable : UIBehaviour
{
    [SerializeField] private bool m_Interactable = true;
    [SerializeField] private Graphic m_TargetGraphic;

    public bool interactable
    {
        get { return m_Interactable; }
        set { m_Interactable = value; }
    }

    // The editor fills the target graphic with the Graphic on the same object when the component
    // is added; a scene built in code gets the same default here.
    public Graphic targetGraphic
    {
        get
        {
            if (m_TargetGraphic == null)
            {
                m_TargetGraphic = GetComponent<Graphic>();
            }
            return m_TargetGraphic;
        }
        set { m_TargetGraphic = value; }
    }

    public Image image
    {
        get { return targetGraphic as Image; }
        set { targetGraphic = value; }
    }

    // As in Unity: interactable, and no CanvasGroup above it forbids interaction.
    public virtual bool IsInteractable()
    {
        if (!m_Interactable)
        {
            return false;
        }
        for (var t = transform; t != null; t = t.parent)
        {
            foreach (var g in t.GetComponents<CanvasGroup>())
            {
                if (g.enabled && !g.interactable)
                {
                    return false;
                }
            }
        }
        return true;
    }
}
