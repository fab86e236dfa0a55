// Stand-in for Unity's UIBehaviour (UnityEngine.EventSystems), no engine here: no raycasting; the player calls the handlers.
namespace UnityEngine.EventSystems;

public abstract class UIBehaviour : MonoBehaviour
{
    public virtual bool IsActive()
    {
        return isActiveAndEnabled;
    }
}
