using UnityEngine;

namespace GarnoNo
{
    // One live instance of T, reached through Instance. Instance is the live one, else the one in
    // the scene, else a new object with T added. Init runs once per instance, from Awake or from
    // the first Instance access, whichever comes first (a subclass that declares its own Awake
    // hides this one, so Instance calls Init too).
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T instance;

        private bool isInitialized;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        // AddComponent runs Awake, which may already set the instance.
                        var created = new GameObject(typeof(T).Name).AddComponent<T>();
                        if (instance == null)
                        {
                            instance = created;
                        }
                    }
                }

                ((MonoSingleton<T>) instance).InitOnce();
                return instance;
            }
        }

        protected virtual void Awake()
        {
            if (instance == null)
            {
                instance = (T) this;
            }

            InitOnce();
        }

        private void InitOnce()
        {
            if (isInitialized)
                return;

            isInitialized = true;
            Init();
        }

        public virtual void Init()
        {
        }
    }
}
