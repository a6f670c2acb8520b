using System;

namespace Scout.Infrastructure.Client.Async
{
    /// <summary>
    /// Carries the action the requester wants run once the handler has done its part.
    /// </summary>
    public class CallbackEventArgs : EventArgs
    {
        public CallbackEventArgs(Action callback)
        {
            Callback = callback;
        }

        public Action Callback { get; }
    }
}
