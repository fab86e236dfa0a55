// Stand-in for Unity's inspector and component attributes (no editor here): they only mark code.
using System;

namespace UnityEngine;

[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public sealed class SerializeField : Attribute
{
}

[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public sealed class HideInInspector : Attribute
{
}

public abstract class PropertyAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
public class HeaderAttribute : PropertyAttribute
{
    public readonly string header;

    public HeaderAttribute(string header)
    {
        this.header = header;
    }
}

[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public sealed class RangeAttribute : PropertyAttribute
{
    public readonly float min;
    public readonly float max;

    public RangeAttribute(float min, float max)
    {
        this.min = min;
        this.max = max;
    }
}

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Struct, Inherited = true, AllowMultiple = true)]
public class SpaceAttribute : PropertyAttribute
{
    public readonly float height;

    public SpaceAttribute()
    {
        height = 8f;
    }

    public SpaceAttribute(float height)
    {
        this.height = height;
    }
}

[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
public sealed class RequireComponent : Attribute
{
    public Type m_Type0;

    /// <summary>
    /// This stub has only the one-type constructor; Unity's RequireComponent also takes two or
    /// three types, filling m_Type1 and m_Type2.
    /// </summary>
    public RequireComponent(Type requiredComponent)
    {
        m_Type0 = requiredComponent;
    }
}

/// <summary>
/// Unlike Unity's, this has no menuName, fileName or order.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class CreateAssetMenuAttribute : Attribute
{
}
