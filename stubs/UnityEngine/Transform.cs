// Stand-in for Unity's Transform (no engine here): a real parent chain with local/world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
    internal Transform parentRef;
    internal readonly List<Transform> children = new List<Transform>();
    Vector3 localPos = Vector3.zero;
    Quaternion localRot = Quaternion.identity;
    Vector3 localScl = Vector3.one;

    internal Transform()
    {
    }

    public Vector3 localPosition
    {
        get { return localPos; }
        set { localPos = value; }
    }

    public Quaternion localRotation
    {
        get { return localRot; }
        set { localRot = value; }
    }

    public Vector3 localScale
    {
        get { return localScl; }
        set { localScl = value; }
    }

    public Vector3 localEulerAngles
    {
        get { return localRot.eulerAngles; }
        set { localRotation = Quaternion.Euler(value); }
    }

    public Vector3 position
    {
        get { return parentRef == null ? localPos : parentRef.TransformPoint(localPos); }
        set { localPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
    }

    public Quaternion rotation
    {
        get { return parentRef == null ? localRot : parentRef.rotation * localRot; }
        set { localRotation = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
    }

    public Vector3 lossyScale
    {
        // Multiplies the local scales along the parent chain axis by axis and ignores rotations.
        // Unity's lossyScale follows rotated axes: a child turned 90° about z under a (2,1,1)
        // parent gives about (1,2,1) in Unity but (2,1,1) here.
        get { return parentRef == null ? localScl : Vector3.Scale(parentRef.lossyScale, localScl); }
    }

    public Vector3 right
    {
        get { return rotation * Vector3.right; }
    }

    public Vector3 up
    {
        get { return rotation * Vector3.up; }
    }

    public Vector3 forward
    {
        get { return rotation * Vector3.forward; }
    }

    public Matrix4x4 localToWorldMatrix
    {
        get
        {
            var m = Matrix4x4.TRS(localPos, localRot, localScl);
            return parentRef == null ? m : parentRef.localToWorldMatrix * m;
        }
    }

    public Matrix4x4 worldToLocalMatrix
    {
        get { return localToWorldMatrix.inverse; }
    }

    static Vector3 DivideScale(Vector3 v, Vector3 s)
    {
        return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
    }

    public Vector3 TransformPoint(Vector3 p)
    {
        var v = localRot * Vector3.Scale(p, localScl) + localPos;
        return parentRef == null ? v : parentRef.TransformPoint(v);
    }

    public Vector3 InverseTransformPoint(Vector3 p)
    {
        var v = parentRef == null ? p : parentRef.InverseTransformPoint(p);
        return DivideScale(Quaternion.Inverse(localRot) * (v - localPos), localScl);
    }

    public Vector3 TransformDirection(Vector3 d)
    {
        return rotation * d;
    }

    public void Translate(Vector3 translation)
    {
        position += TransformDirection(translation);
    }

    public void Translate(float x, float y, float z)
    {
        Translate(new Vector3(x, y, z));
    }

    public void Rotate(Vector3 eulers)
    {
        var q = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        localRotation = localRot * q;
    }

    public Transform parent
    {
        get { return parentRef; }
        set { SetParent(value, true); }
    }

    public void SetParent(Transform p)
    {
        SetParent(p, true);
    }

    public void SetParent(Transform p, bool worldPositionStays)
    {
        if (ReferenceEquals(p, null) || p.isDestroyed)
        {
            p = null;
        }
        if (p == parentRef || isDestroyed)
        {
            return;
        }
        for (var t = p; t != null; t = t.parentRef)
        {
            if (t == this)
            {
                return;
            }
        }
        var go = gameObjectRef;
        bool wasActive = go.activeInHierarchy;
        Vector3 wp = Vector3.zero;
        Quaternion wr = Quaternion.identity;
        Vector3 ws = Vector3.one;
        if (worldPositionStays)
        {
            wp = position;
            wr = rotation;
            ws = lossyScale;
        }
        if (parentRef != null)
        {
            parentRef.children.Remove(this);
        }
        parentRef = p;
        if (p != null)
        {
            p.children.Add(this);
        }
        if (worldPositionStays)
        {
            localRot = p == null ? wr : Quaternion.Inverse(p.rotation) * wr;
            localPos = p == null ? wp : p.InverseTransformPoint(wp);
            localScl = p == null ? ws : DivideScale(ws, p.lossyScale);
        }
        bool nowActive = go.activeInHierarchy;
        if (wasActive != nowActive)
        {
            Lifecycle.PropagateActive(go, nowActive);
        }
    }

    public Transform Find(string n)
    {
        if (n == null)
        {
            return null;
        }
        var t = this;
        foreach (var part in n.Split('/'))
        {
            Transform found = null;
            foreach (var c in t.children)
            {
                if (c.gameObjectRef.name == part)
                {
                    found = c;
                    break;
                }
            }
            if (found == null)
            {
                return null;
            }
            t = found;
        }
        return t;
    }

    public void SetSiblingIndex(int index)
    {
        // A root transform is left where it is. Unity reorders a root among the scene's root
        // objects instead.
        if (parentRef == null)
        {
            return;
        }
        var list = parentRef.children;
        list.Remove(this);
        index = Math.Max(0, Math.Min(index, list.Count));
        list.Insert(index, this);
    }

    public void SetAsLastSibling()
    {
        SetSiblingIndex(int.MaxValue);
    }

    public IEnumerator GetEnumerator()
    {
        // Iterates a copy of the children, so reparenting or destroying children inside a foreach
        // still visits every child that was there at the start. Unity walks the live child list by
        // index, where removing children during the loop skips some.
        return ChildrenSnapshot().GetEnumerator();
    }

    internal List<Transform> ChildrenSnapshot()
    {
        return new List<Transform>(children);
    }

    internal void CopyLocalFrom(Transform o)
    {
        localPos = o.localPos;
        localRot = o.localRot;
        localScl = o.localScl;
    }

    public new T[] GetComponentsInChildren<T>(bool includeInactive)
    {
        var list = new List<T>();
        CollectInChildren(list, includeInactive);
        return list.ToArray();
    }

    void CollectInChildren<T>(List<T> list, bool includeInactive)
    {
        if (!includeInactive && !gameObjectRef.activeInHierarchy)
        {
            return;
        }
        list.AddRange(gameObjectRef.GetComponents<T>());
        foreach (var child in children)
        {
            child.CollectInChildren(list, includeInactive);
        }
    }
}
