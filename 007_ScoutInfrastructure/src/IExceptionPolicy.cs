/*
 * Declares a single hook that receives an exception for handling.
 */
using System;

namespace Scout.Infrastructure
{
    public interface IExceptionPolicy
    {
        void HandleException(Exception exception);
    }
}
