// Stand-in for Unity's GameObject (no engine here): components, tag, active state with Unity's Awake/OnEnable/OnDisable propagation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool dontDestroyOnLoad;
        internal Transform transformRef;
        string tagValue = "Untagged";

        public int layer { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, null)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            base.name = name ?? "";
            bool rect = false;
            if (components != null)
            {
                foreach (var t in components)
                {
                    if (t == typeof(RectTransform))
                    {
                        rect = true;
                    }
                }
            }
            Transform tr = rect ? new RectTransform() : new Transform();
            tr.gameObjectRef = this;
            transformRef = tr;
            this.components.Add(tr);
            Engine.Register(this);
            if (components != null)
            {
                foreach (var t in components)
                {
                    if (!typeof(Transform).IsAssignableFrom(t))
                    {
                        AddComponent(t);
                    }
                }
            }
        }

        // Used by Instantiate: a bare object whose components the cloner fills in.
        internal GameObject(string name, bool rect, bool active)
        {
            base.name = name ?? "";
            activeSelfFlag = active;
            Transform tr = rect ? new RectTransform() : new Transform();
            tr.gameObjectRef = this;
            transformRef = tr;
            components.Add(tr);
            Engine.Register(this);
        }

        public Transform transform
        {
            get { return transformRef; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return tagValue; }
            set { tagValue = value ?? "Untagged"; }
        }

        public bool CompareTag(string t)
        {
            return tagValue == t;
        }

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (isDestroyed || !activeSelfFlag)
                {
                    return false;
                }
                var p = transformRef.parentRef;
                return p == null || p.gameObjectRef.activeInHierarchy;
            }
        }

        public bool isStatic { get; set; }

        public void SetActive(bool value)
        {
            if (isDestroyed || activeSelfFlag == value)
            {
                return;
            }
            var p = transformRef.parentRef;
            bool parentActive = p == null || p.gameObjectRef.activeInHierarchy;
            activeSelfFlag = value;
            if (parentActive)
            {
                Lifecycle.PropagateActive(this, value);
            }
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (isDestroyed)
            {
                return null;
            }
            if (type == typeof(RectTransform))
            {
                if (!(transformRef is RectTransform))
                {
                    transformRef.ReplaceWith(new RectTransform());
                }
                return transformRef;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return transformRef;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            AttachComponent(c);
            if (c is MonoBehaviour mb && activeInHierarchy)
            {
                Lifecycle.Activate(mb);
            }
            return c;
        }

        internal void AttachComponent(Component c)
        {
            c.gameObjectRef = this;
            components.Add(c);
            Engine.RegisterComponent(c);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t && !c.isDestroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
            {
                if (type.IsInstanceOfType(c) && !c.isDestroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (var c in components)
            {
                if (c.GetType().Name == type && !c.isDestroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
            {
                if (c is T t && !c.isDestroyed)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return transformRef.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return transformRef.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return transformRef.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return transformRef.GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return transformRef.GetComponentInParent<T>(includeInactive);
        }

        // ---- messages ----

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (isDestroyed || !activeInHierarchy)
            {
                return;
            }
            Messages.Send(this, methodName, value);
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (isDestroyed || !activeInHierarchy)
            {
                return;
            }
            Messages.Send(this, methodName, value);
            foreach (var child in transformRef.ChildrenSnapshot())
            {
                child.gameObjectRef.BroadcastMessage(methodName, value, options);
            }
        }

        // ---- static finders ----

        public static GameObject Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (var root in Engine.Roots)
                {
                    if (root.name == rootName && root.activeInHierarchy)
                    {
                        if (slash < 0)
                        {
                            return root;
                        }
                        var t = root.transform.Find(path.Substring(slash + 1));
                        if (t != null && t.gameObject.activeInHierarchy)
                        {
                            return t.gameObject;
                        }
                    }
                }
                return null;
            }
            foreach (var go in Engine.AllGameObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Engine.AllGameObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in Engine.AllGameObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }

        internal override void DestroyInternal()
        {
            isDestroyed = true;
        }
    }
}
