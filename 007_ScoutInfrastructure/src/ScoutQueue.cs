/*
 * Thread-safe FIFO queue over ConcurrentQueue with its own Interlocked counter behind Count and
 * IsEmpty.
 */
using System.Collections.Concurrent;
using System.Threading;

namespace Scout.Infrastructure
{
    public class ScoutQueue<T>
    {
        readonly ConcurrentQueue<T> _queue = new ConcurrentQueue<T>();
        int _count;

        public int Count
        {
            get { return _count; }
        }

        public bool IsEmpty
        {
            get { return _count == 0; }
        }

        public void Clear()
        {
            T data;
            // Drains one item at a time, so items enqueued by other threads during the loop may be
            // removed too.
            while( TryDequeue( out data ) ){}
        }

        public void Enqueue( T data )
        {
            _queue.Enqueue( data );
            // The counter moves after the queue, so under concurrent use Count can briefly differ
            // from the queue's contents.
            Interlocked.Increment(ref _count);
        }

        public bool TryDequeue( out T data )
        {
            if (!_queue.TryDequeue(out data))
            {
                return false;
            }

            Interlocked.Decrement(ref _count);
            return true;
        }

        public bool TryPeek( out T data )
        {
            if( !_queue.TryPeek( out data ) ) { return false; }
            return true;
        }

        public T[] ToArray()
        {
            return _queue.ToArray();
        }
    }
}
