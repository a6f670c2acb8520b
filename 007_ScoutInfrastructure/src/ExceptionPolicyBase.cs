/*
 * Default exception handling: log, pass a few runtime exceptions straight through, then either
 * show a message whose callback decides on rethrowing, or rethrow directly. Each decision is a
 * virtual hook, so a subclass can change one step while the order of steps in HandleException
 * stays the same.
 */
using System;
using Scout.Infrastructure.Logging;

namespace Scout.Infrastructure
{

    public class ExceptionPolicyBase : IExceptionPolicy
    {
        protected virtual Exception WrapException(Exception exception)
        {
            return new ScoutException(exception.Message, exception);
        }

        protected virtual bool NeedThrowException(Exception exception)
        {
            // ScoutException is not rethrown, so an exception that was already wrapped once is not
            // wrapped again.
            return !(exception is ScoutException);
        }

        protected virtual bool NeedShowMessage(Exception exception)
        {
            return true;
        }

        protected virtual bool NeedLogException(Exception exception)
        {
            return true;
        }

        protected virtual void LogException(Exception exception)
        {
            LogManager.ExceptionLog.Exception(ErrorLevel.Error, exception.Message, exception);
        }

        protected virtual void ShowMessage(Exception exception, Action<bool> callback)
        {
            if (callback != null)
                callback(false);
        }

        public virtual void HandleException(Exception exception)
        {
            // A failure while logging is swallowed so it cannot replace the exception being
            // handled.
            try
            {
                if (this.NeedLogException(exception))
                {
                    this.LogException(exception);
                }
            }
            catch
            {}

            // These three types are rethrown unwrapped after logging, before any message or
            // wrapping step.
            if (exception is OutOfMemoryException)
                throw exception;

            if (exception is OverflowException)
                throw exception;

            if (exception is System.Threading.ThreadAbortException)
                throw exception;

            if (NeedShowMessage(exception))
            {
                // The default ShowMessage calls the callback at once with false, so a
                // non-ScoutException is wrapped and thrown out of this call.
                this.ShowMessage(exception,
                                 handled =>
                                     {
                                         if (!handled && NeedThrowException(exception))
                                         {
                                             throw this.WrapException(exception);
                                         }
                                     });
            }
            else
            {
                if (NeedThrowException(exception))
                {
                    throw this.WrapException(exception);
                }
            }
        }
    }
}
