/*
 * Subclasses save and load themselves through ObjectStorage.Default, keyed by their runtime type's
 * full name. Load overwrites fields in place.
 */
using System;

using UnityEngine;

namespace HyperCasual.Storages
{
    [Serializable]
    public abstract class StorageableObject
    {        
        public void Save()
        {
            ObjectStorage.Default.Save(GetType().FullName, this);
        }

        public void Load()
        {
            ObjectStorage.Default.Overwrite(GetType().FullName, this);
        }
    }
}
