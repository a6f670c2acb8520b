using System;
using System.Threading;

namespace Scout.Platform.Foundation.Components
{
    /// <summary>
    /// Работник, вызывающий метод каждый период.
    /// </summary>
    public sealed class SpfWorker
    {
        #region Поля

        private readonly TimeSpan _period;

        private readonly Action _workMethod;

        private readonly object _sync = new object();

        private Timer _timer;

        /// <summary>
        /// Bumped by every Start and Stop, so a callback of a stopped timer that is already running
        /// does not schedule the next run.
        /// </summary>
        private int _generation;

        #endregion

        #region Конструктор

        /// <summary>
        /// Конструктор.
        /// </summary>
        public SpfWorker(TimeSpan period, Action workMethod)
        {
            _period = period;
            _workMethod = workMethod;
        }

        #endregion

        #region Запуск

        /// <summary>
        /// Запустить обработчик. The first run comes after firstTimePeriod, by default after one
        /// period: callers do the first pass themselves before starting.
        /// </summary>
        public void Start(TimeSpan? firstTimePeriod = null)
        {
            lock (_sync)
            {
                if (_timer != null)
                {
                    return;
                }

                _generation++;
                _timer = new Timer(OnTimer, _generation, firstTimePeriod ?? _period, Timeout.InfiniteTimeSpan);
            }
        }

        #endregion

        #region Остановка

        /// <summary>
        /// Остановить обработчик.
        /// </summary>
        public void Stop()
        {
            lock (_sync)
            {
                _generation++;
                _timer?.Dispose();
                _timer = null;
            }
        }

        #endregion

        #region Работа

        private void OnTimer(object state)
        {
            var generation = (int)state;
            lock (_sync)
            {
                if (generation != _generation)
                {
                    return;
                }
            }

            // The next run is planned only after this one ends, so runs never overlap; a failed
            // run must not end the schedule.
            try
            {
                _workMethod?.Invoke();
            }
            catch (Exception)
            {
            }

            lock (_sync)
            {
                if (generation == _generation)
                {
                    _timer.Change(_period, Timeout.InfiniteTimeSpan);
                }
            }
        }

        #endregion
    }
}
