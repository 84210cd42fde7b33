/*
 * Holds a single value of T, which starts as the type's default and is read with Get and replaced
 * with Set.
 */
using UnityEngine;

namespace CoreSystem
{
    public class AssetMediaReceiver<T>
    {
        private T _receiver;
        public AssetMediaReceiver()
        {
            _receiver = default(T);
        }
        public T Get()
        {
            return _receiver;
        }
        public void Set(T value)
        {
            _receiver = value;
        }
    }
}
