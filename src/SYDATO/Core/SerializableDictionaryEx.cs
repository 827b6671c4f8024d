/*
 * A serializable dictionary built on the RotaryHeart base class that can also reorder its entries
 * by key.
 */
namespace SYDATO.Core
{
    using System;
    using System.Collections.Generic;
    using RotaryHeart.Lib.SerializableDictionary;

    [Serializable]
    public class SerializableDictionaryEx<TKey, TValue> : SerializableDictionaryBase<TKey, TValue>
    {
        public SerializableDictionaryEx()
        {
        }

        /// <summary>
        /// The given comparer decides which keys count as equal.
        /// </summary>
        public SerializableDictionaryEx(IEqualityComparer<TKey> comparer) : base(comparer)
        {
        }

        // Re-adds the entries in key order, so enumeration follows the keys.
        public void Sort()
        {
            // The entries are copied out first, because Clear would otherwise empty the collection
            // being sorted.
            var entries = new List<KeyValuePair<TKey, TValue>>(this);
            entries.Sort((a, b) => Comparer<TKey>.Default.Compare(a.Key, b.Key));
            Clear();
            foreach (var entry in entries)
            {
                Add(entry.Key, entry.Value);
            }
        }
    }
}
