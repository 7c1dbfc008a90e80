using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// One shared component per type. Instance finds the object in the scene (a subclass counts),
    /// or creates one when there is none, and finds it again after a scene load.
    /// </summary>
    public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>(true);
                    if (instance == null)
                    {
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return instance;
            }
        }

        protected virtual void Awake()
        {
            if (instance == null)
            {
                instance = this as T;
            }
        }

        protected void SetParent(GameStructure.Type type)
        {
            transform.SetParent(GameStructure.Instance.GetTrans(type));
        }
    }
}
