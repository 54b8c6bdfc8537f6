/*
 * Keyed store that calls the overridable OnRemove for each value it drops, whether the value is
 * replaced by Add, deleted by Remove or cleared. Get returns the type's default on a missing key.
 */
using System.Collections.Generic;

namespace ST
{
    public class Cache<T_KEY, T_VALUE>
    {
        private Dictionary<T_KEY, T_VALUE> mObjects;

        public Cache()
        {
            mObjects = new Dictionary<T_KEY, T_VALUE>();
        }

        public bool Is(T_KEY iKey)
        {
            return mObjects.ContainsKey(iKey);
        }

        public T_VALUE Get(T_KEY iKey)
        {
            return mObjects.ContainsKey(iKey) ? mObjects[iKey] : default(T_VALUE);
        }

        /// <summary>
        /// Returns the live dictionary; changes made through it bypass OnRemove.
        /// </summary>
        public Dictionary<T_KEY, T_VALUE> GetDictionary()
        {
            return mObjects;
        }

        public void Clear()
        {
            foreach(T_VALUE value in mObjects.Values)
            {
                OnRemove(value);
            }

            mObjects.Clear();
        }

        public void Add(T_KEY iKey, T_VALUE iValue)
        {
            if(mObjects.ContainsKey(iKey))
            {
                // Re-adding the same value under its own key still passes that value to OnRemove
                // first.
                OnRemove(mObjects[iKey]);
                mObjects[iKey] = iValue;
            }
            else
            {
                mObjects.Add(iKey, iValue);
            }
        }

        public void Remove(T_KEY iKey)
        {
            if(mObjects.ContainsKey(iKey))
            {
                OnRemove(mObjects[iKey]);
                mObjects.Remove(iKey);
            }
        }

        protected virtual void OnRemove(T_VALUE iValue)
        {
        }
    }
}
