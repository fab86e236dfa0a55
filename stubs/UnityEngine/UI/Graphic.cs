// Stand-in for Unity's Graphic and MaskableGraphic (UnityEngine.UI), no engine here: no drawing, plain data.
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public abstract class Graphic : UIBehaviour
{
    [SerializeField] protected Color m_Color = Color.white;

    public virtual Color color
    {
        get { return m_Color; }
        set { m_Color = value; }
    }
}

public abstract class MaskableGraphic : Graphic
{
}
