using System;
using System.Threading;
using Scout.Infrastructure.Logging;

namespace Scout.Infrastructure.Workers
{
    /// <summary>
    /// Calls its work every period on a thread-pool timer. The next run is scheduled only after the
    /// current one ends, so runs never overlap however long one takes.
    /// </summary>
    public class ScoutWorker
    {
        #region Private Fields
        private readonly Action _workMethod;
        private readonly object _locker = new object();
        private Timer _timer;
        private bool _isStarted;
        #endregion

        internal ScoutWorker(Guid id, TimeSpan period, Action workMethod = null)
        {
            Id = id;
            Period = period;
            _workMethod = workMethod;
        }

        public Guid Id { get; }

        public TimeSpan Period { get; }

        public bool IsStarted
        {
            get { return _isStarted; }
        }

        /// <summary>
        /// Starts the runs; the first comes after dueTime, or after one period when it is not given.
        /// Starting a started worker changes nothing.
        /// </summary>
        public void Start(TimeSpan? dueTime = null)
        {
            lock (_locker)
            {
                if (_isStarted)
                {
                    return;
                }

                _isStarted = true;
                if (_timer == null)
                {
                    _timer = new Timer(OnTimer);
                }

                _timer.Change(dueTime ?? Period, Timeout.InfiniteTimeSpan);
            }
        }

        /// <summary>
        /// No run starts after this; a run already in progress is left to finish.
        /// </summary>
        public void Stop()
        {
            lock (_locker)
            {
                _isStarted = false;
                _timer?.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        internal void Close()
        {
            lock (_locker)
            {
                _isStarted = false;
                _timer?.Dispose();
                _timer = null;
            }
        }

        protected virtual void OnWork()
        {
            _workMethod?.Invoke();
        }

        private void OnTimer(object state)
        {
            try
            {
                OnWork();
            }
            catch (Exception exception)
            {
                // A failing run must not end the worker: it is logged and the next run goes ahead.
                LogManager.ExceptionLog.ErrorException(exception);
            }

            lock (_locker)
            {
                // Stop or Start may have been called during the run; only a worker still started
                // schedules its next run.
                if (_isStarted && _timer != null)
                {
                    _timer.Change(Period, Timeout.InfiniteTimeSpan);
                }
            }
        }
    }
}
