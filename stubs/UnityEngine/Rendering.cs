// Stand-in for Unity's UnityEngine.Rendering enums (no drawing here).
namespace UnityEngine.Rendering;

public enum ShadowCastingMode
{
    On = 1,
}
