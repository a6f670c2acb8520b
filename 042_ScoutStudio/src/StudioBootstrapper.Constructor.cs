using Scout.Infrastructure;
using Scout.Infrastructure.Client.Authorization;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Plugins.Packages;
using Scout.Infrastructure.Security;
using Scout.Studio.Shell;

namespace Scout.Studio
{
    public partial class StudioBootstrapper
    {
        /// <summary>
        /// isEmulator starts the shell as the Studio emulator, which signs in under its own
        /// application id.
        /// </summary>
        public StudioBootstrapper(bool isEmulator, ILogSystem logSystem, string logSourceName, IExceptionPolicy exceptionPolicy, ISecurityProvider securityProvider)
            : base(isEmulator ? ScoutApplicationId.StudioEmulatorId : ScoutApplicationId.StudioId, logSystem, logSourceName, exceptionPolicy, securityProvider)
        {
            _applicationId = ApplicationId;
            _shell = new ShellView();

            // The shell module asks the manager for its installed packages, so the manager exists
            // before the preinstalled plugins are made.
            _clientPluginsManager = new ClientPackagesManager(_applicationId, null);
            _clientPluginsManager.AddPreinstalledPackages(CreatePreinstalledPlugins(_shell));

            AuthorizationController.Instance.LogoutRequestedEvent += OnLogoutRequested;
        }
    }
}
