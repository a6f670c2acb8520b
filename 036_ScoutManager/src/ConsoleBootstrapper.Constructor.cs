using Scout.Infrastructure;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Plugins.Packages;
using Scout.Infrastructure.Security;

namespace Scout.Manager
{
    public partial class ConsoleBootstrapper
    {
        /// <summary>
        /// The packages manager starts with the preinstalled packages; the rest come from the
        /// server's package repository after login.
        /// </summary>
        public ConsoleBootstrapper(ILogSystem logSystem, string logSourceName, IExceptionPolicy exceptionPolicy, ISecurityProvider securityProvider)
            : base(ScoutApplicationId.ManagerId, logSystem, logSourceName, exceptionPolicy, securityProvider)
        {
            applicationId = ScoutApplicationId.ManagerId;
            packagesManager = new ClientPackagesManager(applicationId, null, CreatePackages());
        }
    }
}
