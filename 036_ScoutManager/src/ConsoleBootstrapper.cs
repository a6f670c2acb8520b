/*
 * Drives the manager's login and session cycle on top of Bootstrapper. OnInit builds the shell
 * view model and MainWindow, plugs the package manager's plugins, sets the Telerik theme and
 * Russian-resource localization, and listens for logout requests. OnStart shows the window and
 * begins login. A successful login marks the shell busy, fetches and updates packages, then starts
 * the plugins and clears the busy state on the UI thread. A failed login shuts the application
 * down. A logout stops the plugins and, unless the application is closing, calls Start again for a
 * new login.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Scout.Infrastructure;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Authorization;
using Scout.Infrastructure.Client.Globalization;
using Scout.Infrastructure.Client.Manager;
using Scout.Infrastructure.Plugins;
using Scout.Infrastructure.Plugins.Packages;
using Scout.Manager.Properties;
using Scout.Plugins.Core.Client.Manager;
using SessionPlugin;
using Telerik.Windows.Controls;

namespace Scout.Manager
{
    public partial class ConsoleBootstrapper : Bootstrapper
    {
        private readonly Guid applicationId;
        private readonly ClientPackagesManager packagesManager;
        private ShellViewModel shellViewModel;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnInit()
        {
            // UserNamePlugin.Plug casts Application.Current.MainWindow to MainWindow and reads its
            // Model. The window therefore has to be assigned before PlugPlugins.
            shellViewModel = new ShellViewModel();
            MainWindow window = new MainWindow { Model = shellViewModel };
            Application.Current.MainWindow = window;

            packagesManager.PlugPlugins();

            StyleManager.ApplicationTheme = new Windows7Theme();

            LocalizationManager.DefaultResourceManager = new ResourceManager(typeof(Scout.Infrastructure.Client.Properties.Russian));
            LocalizationManager.DefaultCulture = new CultureInfo(StringTable.YLPM1s0aCa(84));

            AuthorizationController.Instance.LogoutRequestedEvent += OnLogoutRequested;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLogoutRequested(object sender, LogoutEventArgs e)
        {
            ThreadExtensions.BeginInvokeInUiThread(new Action(packagesManager.StopPlugins));
            // OnStop raises a logout with IsApplicationClosing set to true, so shutting down never
            // starts a new login.
            if (!e.IsApplicationClosing)
                Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IList<Scout.Infrastructure.Plugins.Packages.Package> CreatePackages()
        {
            // Plugins are keyed by their ScoutId, so a second plugin with the same id would
            // replace the first. Each remaining plugin becomes its own single-plugin package.
            var packages = new Dictionary<ScoutId, IPlugin>();

            var corePackage = new CoreManagerModule();
            packages[corePackage.GetId()] = corePackage;

            var toolBarPackag = new UserNamePlugin();
            packages[toolBarPackag.GetId()] = toolBarPackag;

            var result = new List<Scout.Infrastructure.Plugins.Packages.Package>();
            foreach (var package in packages)
            {
                result.Add(new Scout.Infrastructure.Plugins.Packages.Package(new PackageInfo { PackageId = package.Key }, new[] { package.Value }));
            }

            return result.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnStart()
        {
            Application.Current.MainWindow.Show();

            AuthorizationController.Instance.Login(applicationId, OnLoginCompleted);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnStop()
        {
            var e = new LogoutEventArgs(true);
            AuthorizationController.Instance.Logout(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLoginCompleted(bool successed)
        {
            if (successed)
            {
                ThreadExtensions.BeginInvokeInUiThread(new Action(SetBusy));

                // UpdatePackages receives the fetched list. OnPackagesUpdated is attached to the
                // update task without continuation options, so it runs once that task ends in any
                // state.
                packagesManager.GetAvailablePackages()
                .ContinueWith(availablePackages => packagesManager.UpdatePackages(availablePackages.Result).ContinueWith(OnPackagesUpdated));
            }
            else
            {
                // A login that does not succeed ends the application with exit code 0.
                Application.Current.Shutdown(0);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetBusy()
        {
            shellViewModel.CanLogout = false;
            shellViewModel.IsBusy = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPackagesUpdated(Task task)
        {
            // Plugins and view-model flags are changed only on the UI thread, so OnPackagesReady
            // is posted there rather than run inside the continuation.
            ThreadExtensions.BeginInvokeInUiThread(new Action(OnPackagesReady));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPackagesReady()
        {
            packagesManager.StartPlugins();
            shellViewModel.CanLogout = true;
            shellViewModel.IsBusy = false;
        }
    }
}
