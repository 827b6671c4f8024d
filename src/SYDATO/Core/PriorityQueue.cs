/*
 * Items sit in one List laid out as a heap, where the children of index i are at 2i+1 and 2i+2.
 * Enqueue appends an item and moves it up, and Dequeue moves the last item to the root and moves
 * it down, so each takes a logarithmic number of swaps.
 */
namespace SYDATO.Core
{
    using System;
    using System.Collections.Generic;

    // Binary min-heap: Dequeue returns the smallest item by CompareTo.
    public class PriorityQueue<T> where T : IComparable<T>
    {
        private readonly List<T> items = new List<T>();

        public int Count()
        {
            return items.Count;
        }

        public void Clear()
        {
            items.Clear();
        }

        public void Enqueue(T item)
        {
            items.Add(item);
            int child = items.Count - 1;
            while (child > 0)
            {
                // Example: children 3 and 4 both have parent 1 because of integer division.
                int parent = (child - 1) / 2;
                // An item stops climbing as soon as its parent is not larger, so equal items are
                // not kept in insertion order.
                if (items[child].CompareTo(items[parent]) >= 0)
                {
                    break;
                }
                Swap(child, parent);
                child = parent;
            }
        }

        public T Dequeue()
        {
            if (items.Count == 0)
            {
                throw new InvalidOperationException("PriorityQueue is empty");
            }

            T front = items[0];
            int last = items.Count - 1;
            // With one item, last is 0: the item is copied onto itself and removed, and the loop
            // below ends at once.
            items[0] = items[last];
            items.RemoveAt(last);

            int parent = 0;
            while (true)
            {
                int child = parent * 2 + 1;
                if (child >= items.Count)
                {
                    break;
                }
                // The smaller of the two children is chosen, so the item moved up is never larger
                // than its sibling.
                if (child + 1 < items.Count && items[child + 1].CompareTo(items[child]) < 0)
                {
                    child++;
                }
                if (items[parent].CompareTo(items[child]) <= 0)
                {
                    break;
                }
                Swap(parent, child);
                parent = child;
            }
            return front;
        }

        private void Swap(int a, int b)
        {
            T tmp = items[a];
            items[a] = items[b];
            items[b] = tmp;
        }
    }
}
