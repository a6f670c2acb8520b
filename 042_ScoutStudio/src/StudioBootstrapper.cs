/*
 * Drives the studio's startup. At init it builds the main window around the shell and plugs the
 * plugins in. At start it shows the window and logs in; on success it fetches the available
 * packages, updates them and starts the plugins on the UI thread while the shell shows busy. A
 * failed login shuts the application down. Stopping logs out, and a logout that is not for closing
 * stops the plugins and runs Start again. Preinstalled modules are wrapped as one package each,
 * keyed by their id.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Scout.Explorer.Maps.GMap;
using Scout.Explorer.Modules.DistanceMeasure;
using Scout.Explorer.Modules.Map;
using Scout.Explorer.Modules.Settings;
using Scout.Explorer.Modules.SquareMeasure;
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Authorization;
using Scout.Infrastructure.Plugins;
using Scout.Infrastructure.Plugins.Packages;
using Scout.Plugins.Core.Client.Explorer;
using Scout.Plugins.Notifications.Client.Studio;
using Scout.Studio.Shell;

using Res = Scout.Plugins.Core.Notifications.Properties.Resources;
using NotificationsRes = Scout.Plugins.Notifications.Client.Studio.Properties.Resources;

namespace Scout.Studio
{
    public partial class StudioBootstrapper : Bootstrapper
    {
        #region Fields

        private readonly Guid _applicationId;
        private readonly ShellView _shell;
        private readonly ClientPackagesManager _clientPluginsManager;

        #endregion

        #region Methods

        /// <summary>
        /// Plugins are stopped on every logout; the base Start runs again only when the args are
        /// present and IsApplicationClosing is false.
        /// </summary>
        private void OnLogoutRequested(object sender, LogoutEventArgs e)
        {
            _clientPluginsManager.StopPlugins();

            if (e != null && !e.IsApplicationClosing)
            {
                base.Start();
            }
        }

        private IList<Package> CreatePreinstalledPlugins(ShellView shell)
        {
            // Because the modules are keyed by id, two modules reporting the same id leave only
            // the later one, and each id yields exactly one single-plugin package.
            var plugins = new Dictionary<ScoutId, IPlugin>();

            // The shell module receives the manager's GetInstalledPackages method as a delegate
            // rather than a list, so it can query the installed packages whenever it runs it.
            var shellModule = new ShellModule(shell, _clientPluginsManager.GetInstalledPackages);
            plugins[shellModule.GetId()] = shellModule;

            var settingsModule = new SettingsModule();
            plugins[settingsModule.GetId()] = settingsModule;

            var mapModule = new MapModule();
            plugins[mapModule.GetId()] = mapModule;

            var distanceMeasureModule = new DistanceMeasureModule();
            plugins[distanceMeasureModule.GetId()] = distanceMeasureModule;

            var squareMeasureModule = new SquareMeasureModule();
            plugins[squareMeasureModule.GetId()] = squareMeasureModule;

            var coreModule = new CoreModule();
            plugins[coreModule.GetId()] = coreModule;

            var gmapModule = new GMapModule();
            plugins[gmapModule.GetId()] = gmapModule;

            var result = new List<Package>();
            foreach (var item in plugins)
            {
                result.Add(new Package(new PackageInfo { PackageId = item.Key }, new[] { item.Value }));
            }

            PreloadNotifications();
            return result;
        }

        private void PreloadNotifications()
        {
            // Reading each ResourceManager and discarding it makes both resource classes
            // initialize here, ahead of their first use elsewhere.
            var _ = NotificationsRes.ResourceManager;
            var __ = Res.ResourceManager;
        }

        protected override void OnInit()
        {
            var mainWindow = new MainWindow(_shell);
            // The window is registered as the application's main window here so OnStart can reach
            // it through Application.Current and show it.
            Application.Current.MainWindow = mainWindow;

            _clientPluginsManager.PlugPlugins();
        }

        protected override void OnStart()
        {
            Application.Current?.MainWindow?.Show();

            AuthorizationController.Instance.Login(_applicationId, isSucceed =>
            {
                if (isSucceed)
                {
                    ThreadExtensions.BeginInvokeInUiThread(() =>
                    {
                        // The busy flag is queued onto the UI thread rather than set directly from
                        // the login callback.
                        _shell.Model.IsBusy = true;
                    });

                    // The fetched list is passed to UpdatePackages, then StartPlugins is queued on
                    // the UI thread, then IsBusy is cleared. Every link is null-conditional, so if
                    // GetAvailablePackages or UpdatePackages returns null, the chain stops there
                    // and IsBusy stays true.
                    _clientPluginsManager.GetAvailablePackages()
                        ?.ContinueWith(task => _clientPluginsManager.UpdatePackages(task?.Result)
                        ?.ContinueWith(task2 => ThreadExtensions.BeginInvokeInUiThread(_clientPluginsManager.StartPlugins))
                        ?.ContinueWithUi(() =>
                        {
                            _shell.Model.IsBusy = false;
                        }));
                }
                else
                {
                    // A failed or refused login exits the process with code 0.
                    Application.Current?.Shutdown(0);
                }
            });
        }

        protected override void OnStop()
        {
            // The args are built with true; OnLogoutRequested skips its restart only when
            // IsApplicationClosing is set.
            var logoutArgs = new LogoutEventArgs(true);
            AuthorizationController.Instance.Logout(logoutArgs);
        }

        #endregion
    }
}
