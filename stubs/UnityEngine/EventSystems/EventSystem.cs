// Stand-in for Unity's UIBehaviour and EventSystem (UnityEngine.EventSystems), no engine here: no raycasting; the player calls the handlers.
namespace UnityEngine.EventSystems;

public abstract class UIBehaviour : MonoBehaviour
{
    public virtual bool IsActive()
    {
        return isActiveAndEnabled;
    }
}

public class EventSystem : UIBehaviour
{
    private static EventSystem s_Current;

    static EventSystem()
    {
        Engine.OnReset += () => s_Current = null;
    }

    protected virtual void OnEnable()
    {
        if (s_Current == null)
        {
            s_Current = this;
        }
    }

    protected virtual void OnDisable()
    {
        if (s_Current == this)
        {
            s_Current = null;
        }
    }
}
