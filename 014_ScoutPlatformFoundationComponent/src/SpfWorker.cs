/*
 * Wraps the non-generic SpfWorker so the periodic callback can take a state value. The inner
 * worker is given StateWorkMethod, which passes the current State to the supplied method, and
 * Start and Stop are forwarded to the inner worker unchanged.
 */
using System;

namespace Scout.Platform.Foundation.Components
{
    /// <summary>
    /// Работник, вызывающий метод каждый период.
    /// </summary>
    public sealed class SpfWorker<T>
    {
        #region Состояние

        /// <summary>
        /// Состояние.
        /// </summary>
        public T State { get; set; }

        #endregion

        #region Метод работника

        private readonly Action<T> _workMethod;

        #endregion

        #region Внутреннее свойство работника

        private readonly SpfWorker _worker;

        #endregion

        #region Конструктор

        /// <summary>
        /// Конструктор.
        /// </summary>
        public SpfWorker(TimeSpan period, Action<T> workMethod, T state)
        {
            // State can be replaced through its setter at any time, and each run reads it anew.
            State = state;
            _workMethod = workMethod;

            _worker = new SpfWorker(period, StateWorkMethod);
        }

        #endregion

        #region Состояние работы метода

        private void StateWorkMethod()
        {
            var action = _workMethod;
            if (action != null)
            {
                try
                {
                    // Exceptions from the supplied method are swallowed here, so a failing call
                    // never reaches the inner worker. A null method makes each run do nothing.
                    action(State);
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion

        #region Запуск

        /// <summary>
        /// Запустить обработчик.
        /// </summary>
        public void Start(TimeSpan? firstTimePeriod = null)
        {
            // firstTimePeriod is passed through as is; a null value leaves the choice to the inner
            // worker.
            _worker.Start(firstTimePeriod);
        }

        #endregion

        #region Остановка

        /// <summary>
        /// Остановить обработчик.
        /// </summary>
        public void Stop()
        {
            _worker.Stop();
        }

        #endregion
    }
}
