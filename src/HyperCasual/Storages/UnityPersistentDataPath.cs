/*
 * A singleton DataPath that reads Application.persistentDataPath on the first Path access and
 * caches it in a static field, so later reads skip the Unity call.
 */
using UnityEngine;

namespace HyperCasual.Storages
{
    public class UnityPersistentDataPath : DataPath
    {
        private static string path = null;

        private UnityPersistentDataPath()
        {
            
        }

        public static readonly UnityPersistentDataPath Instance = new UnityPersistentDataPath();
        
        public string Path
        {
            get
            {
                if (path == null)
                {
                    path = Application.persistentDataPath;
                }
                return path;
            }
        }
    }
}
