// Stand-in for Unity's Component and Behaviour (no engine here): the link to the GameObject, lookups, messages, enabled.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject
        {
            get { return gameObjectRef; }
        }

        public Transform transform
        {
            get { return ReferenceEquals(gameObjectRef, null) ? null : gameObjectRef.transformRef; }
        }

        public override string name
        {
            get { return ReferenceEquals(gameObjectRef, null) ? base.name : gameObjectRef.name; }
            set
            {
                if (ReferenceEquals(gameObjectRef, null))
                {
                    base.name = value;
                }
                else
                {
                    gameObjectRef.name = value;
                }
            }
        }

        public string tag
        {
            get { return gameObjectRef.tag; }
            set { gameObjectRef.tag = value; }
        }

        public bool CompareTag(string t)
        {
            return gameObjectRef.CompareTag(t);
        }

        public T GetComponent<T>()
        {
            return gameObjectRef.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObjectRef.GetComponent(type);
        }

        public Component GetComponent(string type)
        {
            return gameObjectRef.GetComponent(type);
        }

        public bool TryGetComponent<T>(out T component)
        {
            return gameObjectRef.TryGetComponent(out component);
        }

        public T[] GetComponents<T>()
        {
            return gameObjectRef.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return transform.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return transform.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return transform.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return transform.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return transform.GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return transform.GetComponentInParent<T>(includeInactive);
        }

        public void SendMessage(string methodName)
        {
            gameObjectRef.SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            gameObjectRef.SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            gameObjectRef.SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            gameObjectRef.SendMessage(methodName, value, options);
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            gameObjectRef.BroadcastMessage(methodName, value, options);
        }

        internal override void DestroyInternal()
        {
            isDestroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                if (this is MonoBehaviour mb && !isDestroyed && !ReferenceEquals(gameObjectRef, null) && gameObjectRef.activeInHierarchy)
                {
                    if (value)
                    {
                        Lifecycle.Activate(mb);
                    }
                    else
                    {
                        Lifecycle.Deactivate(mb, false);
                    }
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledFlag && !isDestroyed && !ReferenceEquals(gameObjectRef, null) && gameObjectRef.activeInHierarchy; }
        }
    }
}
