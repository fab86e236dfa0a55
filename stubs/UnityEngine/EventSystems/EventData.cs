// Stand-in for Unity's event data (UnityEngine.EventSystems: BaseEventData, PointerEventData), no engine here: plain data.
namespace UnityEngine.EventSystems;

public abstract class AbstractEventData
{
    protected bool m_Used;

    public virtual void Reset()
    {
        m_Used = false;
    }
}

public class BaseEventData : AbstractEventData
{
}

public class PointerEventData : BaseEventData
{
    public enum InputButton
    {
        Left = 0        }
    public InputButton button { get; set; }
}
