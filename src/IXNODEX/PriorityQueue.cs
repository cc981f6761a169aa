/*
 * Min and max queue variants that differ only in their Dominates test, which uses the comparer
 * held by the base. The parameterless constructors use Comparer<T>.Default.
 */
using System.Collections;
using System.Collections.Generic;

namespace IXNODEX
{
    public class MinPriorityQueue<T> : PriorityQueue<T>
        where T : class
    {
        public MinPriorityQueue() : this(Comparer<T>.Default)
        {
        }

        public MinPriorityQueue(Comparer<T> comparer) : base(comparer)
        {
        }

        public MinPriorityQueue(IEnumerable<T> collection) : base(collection)
        {
        }

        public MinPriorityQueue(IEnumerable<T> collection, Comparer<T> comparer) : base(collection, comparer)
        {
        }

        protected override bool Dominates(T x, T y)
        {
            // True when x compares less than or equal to y, e.g. 3 against 5; equal items dominate
            // each other.
            return this.Comparer.Compare(x, y) <= 0;
        }
    }
    
    public class MaxPriorityQueue<T> : PriorityQueue<T>
        where T : class
    {
        public MaxPriorityQueue() : this(Comparer<T>.Default)
        {
        }

        public MaxPriorityQueue(Comparer<T> comparer) : base(comparer)
        {
        }

        public MaxPriorityQueue(IEnumerable<T> collection, Comparer<T> comparer) : base(collection, comparer)
        {
        }

        public MaxPriorityQueue(IEnumerable<T> collection) : base(collection)
        {
        }

        protected override bool Dominates(T x, T y)
        {
            // Mirror of the min test: true when x compares greater than or equal to y, so 5
            // dominates 3 and ties dominate both ways.
            return this.Comparer.Compare(x, y) >= 0;
        }
    }
}
