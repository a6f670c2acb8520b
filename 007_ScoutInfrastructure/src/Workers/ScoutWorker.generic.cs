/*
 * Periodic worker that, on each OnWork call from its base class, passes the current State to a
 * delegate given at construction. Any exception the delegate throws is swallowed.
 */
using System;

namespace Scout.Infrastructure.Workers
{
    public sealed class ScoutWorker<T> : ScoutWorker
    {
        private readonly Action<T> _workMethod;
        /// <summary>
        /// Read at each call, so a new value takes effect on the next run.
        /// </summary>
        public T State { get; set; }

        internal ScoutWorker(Guid id, TimeSpan period, Action<T> workMethod, T state) : base(id, period)
        {
            State = state;
            _workMethod = workMethod;
        }

        protected override void OnWork()
        {
            // With a null delegate, each run does nothing.
            var localWorkMethod = _workMethod;
            if (localWorkMethod != null)
            {
                try
                {
                    localWorkMethod(State);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }
    }
}
