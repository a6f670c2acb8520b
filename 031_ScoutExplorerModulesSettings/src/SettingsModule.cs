/*
 * Plugin that adds a settings launcher button and opens the settings dialog. Start creates a
 * command whose availability follows the server connection, registers the button, and subscribes
 * to connection changes and to the controller's ShowSettingsRequested event; Stop undoes these.
 * The request handler builds a fresh view model and view for each request and shows the window.
 * Changed settings are saved on Apply or on an OK result, through _controllerViewModel, which
 * holds the model of the most recently shown dialog.
 */
using System;
using Scout.Explorer.Modules.Settings.Controller;
using Scout.Explorer.Modules.Settings.Properties;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Explorer;
using Scout.Infrastructure.Client.Explorer.Launcher;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Plugins;
using System.Linq;

namespace Scout.Explorer.Modules.Settings
{
    public class SettingsModule : IPlugin
    {
        #region fields

        private DelegateCommand _showSettingsCommand;
        private LauncherButton _launcherButton;
        private SettingsControllerViewModel _controllerViewModel;

        #endregion

        #region methods

        private void ConnectionStateChanged(object sender, EventArgs e)
        {
            // Marshals to the UI thread so the command's CanExecute is re-queried there whenever
            // the connection state changes.
            ThreadExtensions.BeginInvokeInUiThread(()=> _showSettingsCommand.RaiseCanExecuteChanged());
            
        }

        private void RequestShowSettings()
        {
            // The window itself is opened by OnShowSettingsRequested, which Start subscribes to
            // the controller's ShowSettingsRequested event.
            SettingsController.Instance.ShowSettings();
        }

        private void OnShowSettingsRequested(object sender, SettingsInfoEventArgs e)
        {
            //if settings contoller view model exists overwrite events, otherwise problem with bound completed events
            if (_controllerViewModel != null)
            {
                _controllerViewModel.Completed -= OnCompleted;
                _controllerViewModel.Applied -= OnApplied;
            }

            // A new view model is created on each request and stored, so SaveSettings reads the
            // settings of the latest dialog.
            var controllerViewModel = new SettingsControllerViewModel();
            _controllerViewModel = controllerViewModel;

            controllerViewModel.SetSettings(e.SettingInfoParams);
            // Preselects the first setting; FirstOrDefault leaves the selection null when no
            // settings were passed.
            controllerViewModel.SelectedSetting = controllerViewModel.Settings.FirstOrDefault();

            SettingsControllerView view = new SettingsControllerView
            {
                Model = controllerViewModel
            };
            controllerViewModel.Completed += OnCompleted;
            controllerViewModel.Applied += OnApplied;

            // When the window closes, the handlers are detached from this particular model, so a
            // closed dialog no longer triggers saves.
            DialogHelper.ShowWindow(view, view.Model, (result) =>
            {
                controllerViewModel.Completed -= OnCompleted;
                controllerViewModel.Applied -= OnApplied;
            });
        }

        private bool CanShowSettingsWindow()
        {
            // Settings can only be opened while connected to the server.
            return ScoutServerConnection.Instance.IsConnected;
        }

        private void OnApplied(object sender, EventArgs e)
        {
            SaveSettings();
        }

        private void OnCompleted(object sender, DialogResultEventArgs args)
        {
            // Only an explicit true result saves; a false or null result saves nothing.
            if (args.DialogResult == true)
            {
                SaveSettings();
            }
        }

        private void SaveSettings()
        {
            if(_controllerViewModel == null)
                return;

            try
            {
                //select changed settings 
                var changedSettings = _controllerViewModel.Settings.Where(item => item.IsChanged).ToArray();
                if (changedSettings.Length == 0)
                    return;

                //save changed settings
                foreach (var info in changedSettings)
                {
                    // Each changed setting is marked busy while its save runs, and the flag is
                    // cleared in the callback passed to SaveSetting.
                    info.IsBusy = true;
                    info.SaveSetting(savedSetting =>
                    {
                        info.IsBusy = false;
                    });
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown while selecting or starting saves are logged and not rethrown.
                LogManager.ExceptionLog.Error(ex);
            }
        }

        #endregion

        #region IPlugin

        public void Plug()
        {
        }

        public void UnPlug()
        {
        }

        public void Start()
        {
            // The command runs RequestShowSettings and is enabled only when CanShowSettingsWindow
            // returns true.
            _showSettingsCommand = new DelegateCommand(RequestShowSettings, CanShowSettingsWindow);

            //On the left navigation button with settings icon, which fires this command is shown.
            LauncherButton launcherButton = new LauncherButton(new Uri("/Scout.Explorer.Modules.Settings;Component/Resources/icons/settings.png", UriKind.Relative), 
                5, Resources.Module_Title, _showSettingsCommand);
            
            ViewController.Instance.RegisterLauncherItem(launcherButton);
            
            _launcherButton = launcherButton;

            // Queries CanExecute once now, so the button reflects the current connection state
            // before any change event arrives.
            _showSettingsCommand.RaiseCanExecuteChanged();

            ScoutServerConnection.Instance.ConnectionStateChanged += ConnectionStateChanged;

            SettingsController.Instance.ShowSettingsRequested += OnShowSettingsRequested;
        }

        public void Stop()
        {
            if (_launcherButton != null)
            {
                ViewController.Instance.UnRegisterLauncherItem(_launcherButton);
            }

            ScoutServerConnection.Instance.ConnectionStateChanged -= ConnectionStateChanged;

            SettingsController.Instance.ShowSettingsRequested -= OnShowSettingsRequested;
        }

        public ScoutId GetId()
        {
            // The plugin id pairs a fixed GUID with the current assembly version.
            return new ScoutId(new Guid("54CF2D0A-1779-4FD4-822B-4508C1C5915E"), VersionHelper.CurrentAssemblyVersion);
        }

        #endregion
    }
}
