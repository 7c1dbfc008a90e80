using UnityEngine;

namespace HyperCasual
{
    /// <summary>
    /// A settings asset with one shared instance. Instance loads the asset kept in Resources under
    /// the type's name, or creates one with default values when the project has none.
    /// </summary>
    public abstract class SettingsObject<T> : ScriptableObject where T : SettingsObject<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load<T>(typeof(T).Name);
                    if (instance == null)
                    {
                        instance = CreateInstance<T>();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// True when the project holds the asset (or an instance is already in use).
        /// </summary>
        public static bool Exists()
        {
            return instance != null || Resources.Load<T>(typeof(T).Name) != null;
        }

        public bool IsInitialized { get; protected set; }
    }
}
