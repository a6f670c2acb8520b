using System;
using System.Collections.Generic;

namespace Scout.Infrastructure.Workers
{
    /// <summary>
    /// Creates and starts the periodic workers of the process and holds them until closed, so a
    /// started worker is not collected while nobody else keeps a reference to it.
    /// </summary>
    public class WorkerController
    {
        public static WorkerController Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }

                lock (Locker)
                {
                    if (_instance == null)
                    {
                        _instance = new WorkerController();
                    }
                }

                return _instance;
            }
        }

        #region Fields

        private static WorkerController _instance;

        private static readonly object Locker = new object();

        private readonly Dictionary<Guid, ScoutWorker> _workers = new Dictionary<Guid, ScoutWorker>();

        #endregion

        private WorkerController()
        {
        }

        /// <summary>
        /// Runs workMethod every period, the first time after one period.
        /// </summary>
        public ScoutWorker StartWorker(TimeSpan period, Action workMethod)
        {
            return Start(new ScoutWorker(Guid.NewGuid(), period, workMethod), null);
        }

        /// <summary>
        /// Runs workMethod every period, the first time after dueTime.
        /// </summary>
        public ScoutWorker StartWorker(TimeSpan period, TimeSpan dueTime, Action workMethod)
        {
            return Start(new ScoutWorker(Guid.NewGuid(), period, workMethod), dueTime);
        }

        /// <summary>
        /// Runs workMethod with the worker's State every period, the first time after one period.
        /// </summary>
        public ScoutWorker<T> StartWorker<T>(TimeSpan period, Action<T> workMethod, T state)
        {
            return Start(new ScoutWorker<T>(Guid.NewGuid(), period, workMethod, state), null);
        }

        /// <summary>
        /// Stops the worker for good and forgets it. A null worker is ignored.
        /// </summary>
        public void CloseWorker(ScoutWorker worker)
        {
            if (worker == null)
            {
                return;
            }

            lock (Locker)
            {
                _workers.Remove(worker.Id);
            }

            worker.Close();
        }

        private TWorker Start<TWorker>(TWorker worker, TimeSpan? dueTime) where TWorker : ScoutWorker
        {
            lock (Locker)
            {
                _workers[worker.Id] = worker;
            }

            worker.Start(dueTime);
            return worker;
        }
    }
}
