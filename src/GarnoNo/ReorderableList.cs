using System;
using System.Collections;
using System.Collections.Generic;

namespace GarnoNo
{
    // A serializable list wrapper (the Inspector draws it as a reorderable list). Subclass it with
    // a concrete T to use it as a serialized field.
    [Serializable]
    public class ReorderableList<T> : IEnumerable<T>
    {
        public List<T> List = new List<T>();

        public T this[int index]
        {
            get { return List[index]; }
            set { List[index] = value; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    // Inspector hint for a ReorderableList field: its header and whether elements can be added,
    // removed and dragged. No effect at run time, so nothing is kept.
    [AttributeUsage(AttributeTargets.Field)]
    public class ReorderableAttribute : Attribute
    {
        public ReorderableAttribute(string header = null, bool add = true, bool remove = true, bool draggable = true)
        {
        }
    }
}
