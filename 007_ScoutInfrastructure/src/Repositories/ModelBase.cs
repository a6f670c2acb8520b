using System;
using System.Threading;
using System.Threading.Tasks;

namespace Scout.Infrastructure.Repositories
{
    /// <summary>
    /// Base of the client models over the repositories. Their repository calls run off the calling
    /// thread through one scheduler shared by all models, which caps how many run at once so that
    /// bursts of requests do not overload the server.
    /// </summary>
    public abstract class ModelBase
    {
        private const int MaxConcurrentCalls = 4;

        private static readonly TaskScheduler Scheduler =
            new ConcurrentExclusiveSchedulerPair(TaskScheduler.Default, MaxConcurrentCalls).ConcurrentScheduler;

        /// <summary>
        /// Queues the call on the shared scheduler; an exception it throws faults the task. Tasks the
        /// call starts itself go to the default scheduler, so waiting on them cannot use up the cap.
        /// </summary>
        protected Task<T> ExecuteAsync<T>(Func<T> function)
        {
            return Task.Factory.StartNew(function, CancellationToken.None, TaskCreationOptions.HideScheduler, Scheduler);
        }

        /// <summary>
        /// Runs the call like <see cref="ExecuteAsync{T}"/> and hands its result to the callback, by
        /// default in the caller's context (the UI thread when called from it). An exception from the
        /// call goes to ExceptionPolicy and the callback then gets default(T), so a caller waiting
        /// for it (a busy screen) hears back.
        /// </summary>
        protected void AsyncMethodExecute<T>(Func<T> executeFunction, Action<T> callback, bool callbackInUiThread = true)
        {
            var context = callbackInUiThread ? SynchronizationContext.Current : null;
            ExecuteAsync(executeFunction).ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    ExceptionPolicy.Instance.HandleException(task.Exception.GetBaseException());
                }

                if (callback == null)
                {
                    return;
                }

                var result = task.IsFaulted ? default(T) : task.Result;
                if (context != null)
                {
                    context.Post(state => callback(result), null);
                }
                else
                {
                    callback(result);
                }
            }, TaskContinuationOptions.NotOnCanceled);
        }
    }
}
