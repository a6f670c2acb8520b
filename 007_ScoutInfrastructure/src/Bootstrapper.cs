/*
 * Collects an application's log system, exception policy and security provider, and installs them
 * into process-wide registries when Init runs. The constructor only stores them and initializes
 * the AssemblyController singleton. Init then registers the log system, the exception policy and
 * the security provider in that order, skipping any that is null, and only afterwards calls the
 * subclass's OnInit, so subclass setup already sees all three in place. Start and Stop just
 * forward to OnStart and OnStop, and nothing here checks that Init ran first.
 */
using System;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Plugins.Packages;
using Scout.Infrastructure.Security;

namespace Scout.Infrastructure
{
    public abstract class Bootstrapper
    {
        readonly IExceptionPolicy _exceptionPolicy;
        readonly ILogSystem _logSystem;
        readonly string _logSourceName;

        protected readonly ISecurityProvider _securityProvider;

        protected Guid ApplicationId { get; set; }

        protected Bootstrapper(Guid applicationId, ILogSystem logSystem, string logSourceName, IExceptionPolicy exceptionPolicy, ISecurityProvider securityProvider)
        {
            _exceptionPolicy = exceptionPolicy;
            _logSystem = logSystem;
            _logSourceName = logSourceName;
            _securityProvider = securityProvider;
            ApplicationId = applicationId;

            // Runs during construction, so assembly handling is set up before Init and before any
            // of the registrations.
            AssemblyController.Instance.Init();
        }

        static void RegisterExceptionPolicy( IExceptionPolicy exceptionPolicy )
        {
            if( exceptionPolicy == null ) { return; }
            ExceptionPolicy.RegisterPolicy( exceptionPolicy );
        }

        static void RegisterLogSystem( ILogSystem logSystem, string sourceName )
        {
            if( logSystem == null ) { return; }

            LogManager.RegisterLogSystem( logSystem );

            // An empty or null source name leaves LogManager's source name as it was.
            if( !string.IsNullOrEmpty( sourceName ) )
            {
                LogManager.SetSourceName( sourceName );
            }
        }

        static void RegisterSecurityProvider( ISecurityProvider securityProvider )
        {
            if (securityProvider == null) { return; }

            SecurityController.Instance.SetSecurityProvider(securityProvider);
        }

        public void Init()
        {
            RegisterLogSystem( _logSystem, _logSourceName );
            RegisterExceptionPolicy( _exceptionPolicy );
            RegisterSecurityProvider(_securityProvider);

            OnInit();
        }

        public void Start()
        {
            OnStart();
        }

        public void Stop()
        {
            OnStop();
        }

        protected abstract void OnInit();
        protected abstract void OnStart();
        protected abstract void OnStop();
    }
}
