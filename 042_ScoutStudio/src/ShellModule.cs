/*
 * Plugs the main shell into the host. It binds the main window title through a converter, mirrors
 * the task bar counter on the Windows taskbar, and keeps the launcher, user name and connection
 * state of a ShellViewModel up to date. Plug and UnPlug attach and detach the global handlers.
 * Start builds the docking host and the About and Logout launcher buttons, then fills the user
 * line, and Stop unregisters them. Logout disables its own command until the next Start.
 * Connection changes are queued to the UI thread before the commands and view model refresh.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Shell;
using Scout.Infrastructure;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Authorization;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Explorer;
using Scout.Infrastructure.Client.Explorer.Launcher;
using Scout.Infrastructure.Client.Explorer.Taskbar;
using Scout.Infrastructure.Client.Globalization;
using Scout.Studio.Properties;
using Scout.Infrastructure.Plugins;
using Scout.Infrastructure.Plugins.Packages;
using Scout.Infrastructure.TimeZone;
using Scout.Studio.Shell;
using Scout.Studio.About;
using System.Threading.Tasks;

namespace Scout.Studio
{
    public class ShellModule : IPlugin
    {
        /// <summary>
        /// View model shared with the ShellView passed to the constructor. It is created once and
        /// never replaced.
        /// </summary>
        private readonly ShellViewModel _shell;
        private readonly Func<List<PackageInfo>> _getInstalledPackages;
        private readonly DelegateCommand _aboutCommand;
        private readonly DelegateCommand _logoutCommand;
        /// <summary>
        /// Guards the logout command so that a second click cannot start another logout. Start
        /// resets it to true.
        /// </summary>
        private bool _canLogout = true;
        private LauncherButton _aboutButton;
        private LauncherButton _logoutButton;

        public ShellModule(ShellView shell, Func<List<PackageInfo>> getInstalledPackages)
        {
            _shell = new ShellViewModel();
            shell.Model = _shell;
            _getInstalledPackages = getInstalledPackages;
            _aboutCommand = new DelegateCommand(ShowAboutWindow);
            _logoutCommand = new DelegateCommand(Logout, CanLogout);
        }

        private bool CanLogout()
        {
            return _canLogout;
        }

        private void Logout()
        {
            // Disabled before calling Logout so the button greys out at once.
            // RaiseCanExecuteChanged makes bound controls query CanLogout again.
            _canLogout = false;
            _logoutCommand.RaiseCanExecuteChanged();

            AuthorizationController.Instance.Logout(new LogoutEventArgs(false));
        }

        private void ShowAboutWindow()
        {
            var model = new AboutViewModel(_getInstalledPackages);
            var view = new AboutView { Model = model };
            DialogHelper.ShowWindow(view, model);
        }

        private void ShellModelManualReloginRequested(object sender, EventArgs e)
        {
            // Runs the relogin on a worker task so that the UI thread is not blocked.
            Task.Factory.StartNew(() => ScoutServerConnection.Instance.ManualRelogin());
        }

        private void OnConnectionStateChanged(object sender, EventArgs e)
        {
            // The refresh touches commands and bound view model properties, so it is queued to the
            // UI thread rather than run on the raising thread.
            ThreadExtensions.BeginInvokeInUiThread(RefreshConnectionState);
        }

        public void Plug()
        {
            // The window title follows _shell.Title through TitleConverter, which adds the product
            // name and version.
            Application.Current.MainWindow.SetBinding(
                Window.TitleProperty,
                new Binding("Title") { Source = _shell, Converter = new TitleConverter() });

            TaskBarController.Instance.TaskBarNumberChanged += OnTaskBarNumberChanged;
            AuthorizationController.Instance.LogoutSucceededEvent += OnLogoutSucceededEvent;
            GlobalizationController.Instance.CurrentUiCultureChanged += OnCurrentUiCultureChanged;
        }

        private void CreateDocking()
        {
            var dockingHost = new DockingHost();
            _shell.DockingHost = dockingHost;
            ViewController.Instance.RegisterDockingHost(_shell.DockingHost);
        }

        private void OnCurrentUiCultureChanged(object sender, EventArgs e)
        {
            // Raising Title re-runs TitleConverter, so the resource strings of the new culture
            // appear in the window title.
            _shell.RaisePropertyChanged(nameof(ShellViewModel.Title));
        }

        public void UnPlug()
        {
            GlobalizationController.Instance.CurrentUiCultureChanged -= OnCurrentUiCultureChanged;
            TaskBarController.Instance.TaskBarNumberChanged -= OnTaskBarNumberChanged;
            // ReSharper disable once DelegateSubtraction
            AuthorizationController.Instance.LogoutSucceededEvent -= OnLogoutSucceededEvent;
        }

        public void Start()
        {
            CreateDocking();

            // Icon URIs are built as pack-relative resource paths from the executing assembly's
            // name, for example "<assembly>;component/Themes/Shell/Images/about.png".
            Uri iconUri = new Uri(Assembly.GetExecutingAssembly().GetName().Name + ";component/Themes/Shell/Images/about.png", UriKind.Relative);
            _aboutButton = new LauncherButton(iconUri, int.MaxValue, Resources.About_Title, _aboutCommand);
            Uri iconUri1 = new Uri(Assembly.GetExecutingAssembly().GetName().Name + ";component/Themes/Shell/Images/logout.png", UriKind.Relative);
            _logoutButton = new LauncherButton(iconUri1, int.MaxValue, Resources.Logout_Title, _logoutCommand);

            ViewController.Instance.RegisterLauncherItem(_aboutButton);
            ViewController.Instance.RegisterLauncherItem(_logoutButton);

            // Re-enables logout in case an earlier Logout call disabled it.
            _canLogout = true;
            _logoutCommand.RaiseCanExecuteChanged();

            _shell.ConnectionState = ScoutServerConnection.Instance.ConnectionState;

            UpdateLauncher();
            // UpdateLauncher runs once first, so the shell shows the items already registered,
            // including the two buttons above.
            ViewController.Instance.LauncherChanged += OnLauncherChanged;

            // The early returns below skip the connection-state and relogin subscriptions at the
            // end. Those are attached only when a current user has a non-empty login.
            var session = ScoutServerConnection.Instance.CurrentSession;
            // ReSharper disable once ConvertIfStatementToSwitchStatement
            if (session == null)
            {
                _shell.UserName = string.Empty;
                return;
            }
            else
            {
                var user = ScoutServerConnection.Instance.CurrentUser;

                if (user == null || string.IsNullOrEmpty(user.Login))
                {
                    // With no usable user, the name becomes empty when the session has no user
                    // name, and null otherwise.
                    _shell.UserName = string.IsNullOrEmpty(session.UserName) ? string.Empty : null;
                    return;
                }
                else
                {
                    var userName = string.IsNullOrEmpty(session.UserName) ? user.Login : session.UserName + @"\" + user.Login;
                    _shell.UserName = userName;

                    if (!string.IsNullOrEmpty(_shell.UserName))
                    {
                        try
                        {
                            // Appends the user's UTC offset. An offset of +3 hours has positive
                            // ticks, new DateTime(ticks) formats as 03:00, and the suffix is " -
                            // (+03:00)". An offset of −5:30 gives " - (-05:30)". Any exception
                            // from the lookup or the formatting is swallowed, and the name stays
                            // without the suffix.
                            ScoutTimeZoneInfo info = TimeZoneController.Instance.GetTimeZoneByOlsonId(user.TimeZoneOlsonId);
                            _shell.UserName += string.Format(" - ({0}{1})",
                              info.UtcOffset.Ticks >= 0 ? "+" : "-",
                              new DateTime(Math.Abs(info.UtcOffset.Ticks)).ToString(@"HH\:mm", System.Globalization.CultureInfo.CurrentUICulture));
                        }
                        catch
                        {
                        }
                    }
                }
            }

            ScoutServerConnection.Instance.ConnectionStateChanged += OnConnectionStateChanged;
            _shell.ConnectionState = ScoutServerConnection.Instance.ConnectionState;
            _shell.ManualReloginRequested += ShellModelManualReloginRequested;
        }

        private void OnTaskBarNumberChanged(object sender, TaskBarNumberChangedEventArgs e)
        {
            // Events without a number, and windows without TaskbarItemInfo, are ignored because
            // there is nothing to update.
            if (e?.Number == null)
                return;

            var mainWindow = Application.Current?.MainWindow;
            if(mainWindow?.TaskbarItemInfo == null)
                return;

            string taskbarItemOverlayContent;
            var number = e.Number;
            // Zero clears the overlay and the progress. Above TaskBarController.MaxNumber the
            // overlay shows MaxNumberString instead of the digits, and otherwise the number
            // itself. Non-zero counts also show a full bar in the paused state.
            if (number == 0)
            {
                taskbarItemOverlayContent = null;
                mainWindow.TaskbarItemInfo.ProgressState = TaskbarItemProgressState.None;
                mainWindow.TaskbarItemInfo.ProgressValue = 0;
            }
            else if (number > TaskBarController.MaxNumber)
            {
                taskbarItemOverlayContent = TaskBarController.MaxNumberString;

                mainWindow.TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Paused;
                mainWindow.TaskbarItemInfo.ProgressValue = 1;
            }
            else
            {
                taskbarItemOverlayContent = number.ToString();

                mainWindow.TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Paused;
                mainWindow.TaskbarItemInfo.ProgressValue = 1;
            }

            mainWindow.TaskbarItemInfo?.SetValue(TaskbarItemOverlay.ContentProperty, taskbarItemOverlayContent);
        }

        private void OnLogoutSucceededEvent(object sender, LogoutEventArgs logoutEventArgs)
        {
            // Clears the overlay and progress after logout, so the previous counter does not stay
            // on the taskbar.
            var mainWindow = Application.Current?.MainWindow;
            if (mainWindow?.TaskbarItemInfo == null)
                return;

            mainWindow.TaskbarItemInfo.ProgressState = TaskbarItemProgressState.None;
            mainWindow.TaskbarItemInfo.ProgressValue = 0;
            mainWindow.TaskbarItemInfo?.SetValue(TaskbarItemOverlay.ContentProperty, null);
        }

        private void OnLauncherChanged(object sender, EventArgs e)
        {
            UpdateLauncher();
        }

        private void UpdateLauncher()
        {
            // Replaces the shell's launcher with the full current item list on every change,
            // rather than applying only the difference.
            ILauncherItem[] items = ViewController.Instance.GetAllLauncherItems();
            if (_shell != null)
            {
                _shell.LoadLauncher(items);
            }
        }

        public void Stop()
        {
            ScoutServerConnection.Instance.ConnectionStateChanged -= OnConnectionStateChanged;

            // The buttons are null only if Start has not run.
            if (_aboutButton != null)
            {
                ViewController.Instance.UnRegisterLauncherItem(_aboutButton);
            }
            if (_logoutButton != null)
            {
                ViewController.Instance.UnRegisterLauncherItem(_logoutButton);
            }

            ViewController.Instance.LauncherChanged -= OnLauncherChanged;
            var model = _shell;
            if (model != null)
            {
                // An empty array clears the launcher in the view model.
                model.LoadLauncher(new ILauncherItem[0]);
                model.ManualReloginRequested -= ShellModelManualReloginRequested;
            }          
        }

        public ScoutId GetId()
        {
            // A fixed plugin identifier combined with the running executable's version.
            return new ScoutId(new Guid("AF33059C-FE8E-4df6-9EF8-1903BA728B15"), VersionHelper.CurrentExeVersion);
        }

        private void RefreshConnectionState()
        {
            // Both commands are re-queried so that bound buttons re-evaluate their enabled state
            // after a connection change.
            _aboutCommand.RaiseCanExecuteChanged();
            _logoutCommand.RaiseCanExecuteChanged();

            if (_shell != null)
            {
                _shell.ConnectionState = ScoutServerConnection.Instance.ConnectionState;
            }
        }

        private class TitleConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // The bound value is the view model's Title. A null or empty title yields "<name>
                // <VersionText>: <version>", and otherwise " | <title>" is appended.
                string ext = (string)value;
                var version = string.Format("{0}: {1}", Resources.About_VersionText, VersionHelper.CurrentExeVersion);
                var studioName = Resources.Shell_ScoutExplorerTitle;

                if (string.IsNullOrEmpty(ext))
                {
                    return string.Format("{0} {1}", studioName, version);
                }
                else
                {
                    return string.Format("{0} {1} | {2}", studioName, version, ext);
                }
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Only source-to-target conversion is supported.
                throw new NotSupportedException();
            }
        }
    }
}
