// Stand-in for Malee's ReorderableArray<T> (the Reorderable List asset is not available outside Unity).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Malee
{
    // A list: JsonUtility reads and writes it as a JSON array.
    [Serializable]
    public class ReorderableArray<T> : IList<T>
    {
        [SerializeField] private List<T> array = new List<T>();

        private List<T> Items => array ??= new List<T>();

        public T this[int index]
        {
            get => Items[index];
            set => Items[index] = value;
        }

        public int Count => Items.Count;

        public int Length => Items.Count;

        public bool IsReadOnly => false;

        public void Add(T item) => Items.Add(item);

        public void AddRange(IEnumerable<T> collection) => Items.AddRange(collection);

        public void Insert(int index, T item) => Items.Insert(index, item);

        public bool Remove(T item) => Items.Remove(item);

        public void RemoveAt(int index) => Items.RemoveAt(index);

        public int IndexOf(T item) => Items.IndexOf(item);

        public bool Contains(T item) => Items.Contains(item);

        public void Clear() => Items.Clear();

        public void CopyTo(T[] target, int index) => Items.CopyTo(target, index);

        public void CopyFrom(IEnumerable<T> value)
        {
            List<T> copy = new List<T>(value);
            Items.Clear();
            Items.AddRange(copy);
        }

        public List<T> ToList() => new List<T>(Items);

        public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
