/*
 * A thread-safe FIFO that tracks how many items it holds and the sum of a count supplied with each
 * item. The counters live beside the queue and are adjusted with Interlocked calls after each
 * enqueue or successful dequeue, so under concurrency they can briefly lag the queue itself.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Scout.Infrastructure
{
    public class ScoutCountingQueue<T>
    {
        private readonly ConcurrentQueue<Tuple<T, long>> _queue = new ConcurrentQueue<Tuple<T, long>>();

        private long _itemsCount = 0;
        public long ItemsCount { get { return _itemsCount; } }

        private long _sumCount = 0;
        public long SumCount { get { return _sumCount; } }

        public bool IsEmpty { get { return ItemsCount == 0; } }

        public void Clear()
        {
            T item;
            while (TryDequeue(out item))
            {
            }
        }

        /// <summary>
        /// Example: enqueuing A with 5 and B with 3 gives ItemsCount 2 and SumCount 8; dequeuing A
        /// leaves 1 and 3.
        /// </summary>
        public void Enqueue(T item, long containigCount)
        {
            _queue.Enqueue(new Tuple<T, long>(item, containigCount));

            Interlocked.Increment(ref _itemsCount);
            Interlocked.Add(ref _sumCount, containigCount);
        }

        public bool TryDequeue(out T data)
        {
            Tuple<T, long> entry;
            if (!_queue.TryDequeue(out entry))
            {
                data = default(T);
                return false;
            }

            data = entry.Item1;

            Interlocked.Decrement(ref _itemsCount);
            Interlocked.Add(ref _sumCount, -entry.Item2);
            return true;
        }

        /// <summary>
        /// Peeking leaves both counters unchanged.
        /// </summary>
        public bool TryPeek(out T data)
        {
            Tuple<T, long> entry;
            if (!_queue.TryPeek(out entry))
            {
                data = default(T);
                return false;
            }
            data = entry.Item1;
            return true;
        }
    }
}
