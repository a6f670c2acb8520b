/*
 * Exception carrying a NeedShowMessage flag, true unless the second constructor is given false;
 * ExceptionPolicyBase does not rethrow it.
 */
using System;

namespace Scout.Infrastructure
{
    public class ScoutException : Exception
    {
        public ScoutException(string message) : base(message)
        {
            NeedShowMessage = true;
        }

        public ScoutException(string message, Exception innerException, bool needShow = true)
            : base(message, innerException)
        {
            NeedShowMessage = needShow;
        }

        public bool NeedShowMessage { get; set; }
    }
}
