// Stand-in for RotaryHeart's SerializableDictionaryBase<TKey, TValue> (the Serializable Dictionary asset is not available outside Unity).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RotaryHeart.Lib.SerializableDictionary
{
    // A dictionary whose entries live in two serialized lists, so Instantiate copies them as Unity's serializer would;
    // JsonUtility reads and writes it as a JSON object.
    [Serializable]
    public class SerializableDictionaryBase<TKey, TValue> : IDictionary<TKey, TValue>
    {
        [SerializeField] private List<TKey> keys = new List<TKey>();
        [SerializeField] private List<TValue> values = new List<TValue>();

        private readonly IEqualityComparer<TKey> comparer;
        private Dictionary<TKey, int> index;

        public SerializableDictionaryBase() : this(null)
        {
        }

        public SerializableDictionaryBase(IEqualityComparer<TKey> comparer)
        {
            this.comparer = comparer ?? EqualityComparer<TKey>.Default;
        }

        private Dictionary<TKey, int> Index
        {
            get
            {
                if (index == null)
                {
                    keys ??= new List<TKey>();
                    values ??= new List<TValue>();
                    index = new Dictionary<TKey, int>(comparer);
                    for (int i = 0; i < keys.Count; i++)
                        index[keys[i]] = i;
                }
                return index;
            }
        }

        public TValue this[TKey key]
        {
            get => Index.TryGetValue(key, out int i) ? values[i] : throw new KeyNotFoundException(key?.ToString());
            set
            {
                if (Index.TryGetValue(key, out int i))
                    values[i] = value;
                else
                    Add(key, value);
            }
        }

        public ICollection<TKey> Keys => new List<TKey>(Index.Keys);

        public ICollection<TValue> Values
        {
            get
            {
                var result = new List<TValue>();
                foreach (KeyValuePair<TKey, TValue> entry in this)
                    result.Add(entry.Value);
                return result;
            }
        }

        public int Count => Index.Count;

        public bool IsReadOnly => false;

        public void Add(TKey key, TValue value)
        {
            Index.Add(key, keys.Count);
            keys.Add(key);
            values.Add(value);
        }

        public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

        public bool ContainsKey(TKey key) => Index.ContainsKey(key);

        public bool Contains(KeyValuePair<TKey, TValue> item) => TryGetValue(item.Key, out TValue value) && EqualityComparer<TValue>.Default.Equals(value, item.Value);

        public bool TryGetValue(TKey key, out TValue value)
        {
            bool found = Index.TryGetValue(key, out int i);
            value = found ? values[i] : default;
            return found;
        }

        public bool Remove(TKey key)
        {
            if (!Index.TryGetValue(key, out int i))
                return false;
            keys.RemoveAt(i);
            values.RemoveAt(i);
            index = null;
            return true;
        }

        public bool Remove(KeyValuePair<TKey, TValue> item) => Contains(item) && Remove(item.Key);

        public void Clear()
        {
            Index.Clear();
            keys.Clear();
            values.Clear();
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            foreach (KeyValuePair<TKey, TValue> entry in this)
                array[arrayIndex++] = entry;
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            foreach (KeyValuePair<TKey, int> entry in Index)
                yield return new KeyValuePair<TKey, TValue>(entry.Key, values[entry.Value]);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
