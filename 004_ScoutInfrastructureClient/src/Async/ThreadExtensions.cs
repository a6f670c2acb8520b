using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Scout.Infrastructure.Client.Async
{
    /// <summary>
    /// Marshalling of work onto the WPF UI thread, used by every callback that touches bound
    /// state after a background call.
    /// </summary>
    public static class ThreadExtensions
    {
        /// <summary>
        /// The application's dispatcher; without an application (tools, tests) the current
        /// thread's dispatcher.
        /// </summary>
        public static Dispatcher GetUiDispatcher()
        {
            return Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Queues the action on the UI thread; on the UI thread itself it still runs later, after
        /// the current handler returns. Without an application there is no UI thread to wait
        /// for, and the action runs at once.
        /// </summary>
        public static void BeginInvokeInUiThread(this Action action)
        {
            if (action == null)
            {
                return;
            }

            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null)
            {
                action();
                return;
            }

            dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Runs the continuation on the UI thread once the task ends; the returned task ends when
        /// the continuation has run.
        /// </summary>
        public static Task ContinueWithUi(this Task task, Action continuation)
        {
            return task.ContinueWith(t => GetUiDispatcher().InvokeAsync(continuation).Task).Unwrap();
        }

        /// <summary>
        /// Hands the task's result to the continuation on the UI thread. A faulted task makes the
        /// returned task faulted, without calling the continuation.
        /// </summary>
        public static Task ContinueWithUi<T>(this Task<T> task, Action<T> continuation)
        {
            return task.ContinueWith(t =>
            {
                var result = t.Result;
                return GetUiDispatcher().InvokeAsync(() => continuation(result)).Task;
            }).Unwrap();
        }
    }
}
