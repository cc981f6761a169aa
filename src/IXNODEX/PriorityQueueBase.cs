/*
 * The binary heap under MinPriorityQueue and MaxPriorityQueue: the item that Dominates all others
 * stands at the top, so Peek and Dequeue give the smallest or the largest item first.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX
{
    public abstract class PriorityQueue<T>
        where T : class
    {
        private readonly List<T> _heap = new List<T>();

        protected PriorityQueue() : this(Comparer<T>.Default)
        {
        }

        protected PriorityQueue(Comparer<T> comparer)
        {
            Comparer = comparer;
        }

        protected PriorityQueue(IEnumerable<T> collection) : this(collection, Comparer<T>.Default)
        {
        }

        protected PriorityQueue(IEnumerable<T> collection, Comparer<T> comparer) : this(comparer)
        {
            foreach (T item in collection)
                Enqueue(item);
        }

        protected Comparer<T> Comparer { get; }

        public int Count => _heap.Count;

        protected abstract bool Dominates(T x, T y);

        public void Enqueue(T item)
        {
            _heap.Add(item);
            int i = _heap.Count - 1;
            while (i > 0)
            {
                int parent = (i - 1) / 2;
                if (Dominates(_heap[parent], _heap[i]))
                    break;
                Swap(i, parent);
                i = parent;
            }
        }

        public T Peek()
        {
            if (_heap.Count == 0)
                throw new InvalidOperationException("The queue is empty.");
            return _heap[0];
        }

        public T Dequeue()
        {
            T top = Peek();
            int last = _heap.Count - 1;
            _heap[0] = _heap[last];
            _heap.RemoveAt(last);
            int i = 0;
            while (true)
            {
                int best = i;
                foreach (int child in new[] { 2 * i + 1, 2 * i + 2 })
                    if (child < _heap.Count && !Dominates(_heap[best], _heap[child]))
                        best = child;
                if (best == i)
                    break;
                Swap(i, best);
                i = best;
            }
            return top;
        }

        private void Swap(int a, int b)
        {
            T t = _heap[a];
            _heap[a] = _heap[b];
            _heap[b] = t;
        }
    }
}
