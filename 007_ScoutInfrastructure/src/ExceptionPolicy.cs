/*
 * Holds the process-wide exception policy and forwards HandleException to it. Instance lazily
 * creates one backed by ExceptionPolicyBase, and RegisterPolicy swaps in a new instance.
 */
using System;

namespace Scout.Infrastructure
{
    public class ExceptionPolicy : IExceptionPolicy
    {
        static readonly object Locker = new object();
        static ExceptionPolicy _instance;
        readonly IExceptionPolicy _currentPolicy;

        public static ExceptionPolicy Instance
        {
            get
            {
                if( _instance != null ) { return _instance; }

                lock( Locker )
                {
                    if( _instance == null ) { _instance = new ExceptionPolicy( null ); }
                }

                return _instance;
            }
        }

        ExceptionPolicy( IExceptionPolicy policy )
        {
            // A null policy falls back to ExceptionPolicyBase, so _currentPolicy is never null.
            if( policy == null ) { policy = new ExceptionPolicyBase(); }
            _currentPolicy = policy;
        }

        public void HandleException( Exception exception )
        {
            if (_currentPolicy != null)
            {
                _currentPolicy.HandleException(exception);
            }
        }

        public static void RegisterPolicy( IExceptionPolicy policy )
        {
            // Replaces the instance outright; a reference to Instance taken earlier keeps the
            // previous policy.
            _instance = new ExceptionPolicy( policy );
        }
    }
}
