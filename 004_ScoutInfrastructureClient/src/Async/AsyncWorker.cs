using System;
using System.Threading.Tasks;
using Scout.Infrastructure.Logging;

namespace Scout.Infrastructure.Client.Async
{
    /// <summary>
    /// Runs a blocking call (usually a repository request) off the UI thread and hands the
    /// outcome to a callback.
    /// </summary>
    public class AsyncWorker
    {
        private readonly Action _action;
        private readonly bool _callbackInUiThread;

        public AsyncWorker(Action action, bool callbackInUiThread = false)
        {
            _action = action;
            _callbackInUiThread = callbackInUiThread;
        }

        /// <summary>
        /// The callback runs after the action, also when the action failed (the failure is
        /// logged), so a caller waiting on it is never left hanging.
        /// </summary>
        public void Start(Action callback = null)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    _action?.Invoke();
                }
                catch (Exception ex)
                {
                    LogManager.ExceptionLog?.ErrorException(ex);
                }

                if (callback == null)
                {
                    return;
                }

                if (_callbackInUiThread)
                {
                    callback.BeginInvokeInUiThread();
                }
                else
                {
                    callback();
                }
            });
        }
    }

    public class AsyncWorker<T>
    {
        private readonly Func<T> _function;
        private readonly bool _callbackInUiThread;

        public AsyncWorker(Func<T> function, bool callbackInUiThread = false)
        {
            _function = function;
            _callbackInUiThread = callbackInUiThread;
        }

        /// <summary>
        /// Computes the value in the background and passes it to the callback; a failure is
        /// logged and the callback gets default(T).
        /// </summary>
        public void GetResult(Action<T> callback)
        {
            Task.Factory.StartNew(() =>
            {
                var result = default(T);
                try
                {
                    if (_function != null)
                    {
                        result = _function();
                    }
                }
                catch (Exception ex)
                {
                    LogManager.ExceptionLog?.ErrorException(ex);
                }

                if (callback == null)
                {
                    return;
                }

                if (_callbackInUiThread)
                {
                    ThreadExtensions.BeginInvokeInUiThread(() => callback(result));
                }
                else
                {
                    callback(result);
                }
            });
        }
    }
}
