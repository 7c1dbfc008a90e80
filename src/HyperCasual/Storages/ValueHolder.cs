/*
 * Wraps one value in a public serialized field so it can go through object-based JSON
 * serialization.
 */
using System;

namespace HyperCasual.Storages
{
    [Serializable]
    public class ValueHolder<T>
    {
        public T value;

        public ValueHolder(T value)
        {
            this.value = value;
        }

        public ValueHolder()
        {
        }
    }
}
