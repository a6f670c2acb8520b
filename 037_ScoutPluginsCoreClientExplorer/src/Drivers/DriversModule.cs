/*
 * Manages a driver controller panel through the plugin lifecycle. Start fetches unit groups and
 * then drivers off the UI thread, then on the UI thread builds the controller view model and view,
 * adds a launcher toggle button and subscribes to drivers model refills. The button's checked
 * state and the controller's visibility are kept in step: checking docks the panel floating, while
 * unchecking or a user close hides it and unchecks the button. A refill rebuilds the controller
 * with fresh data, reopening it if it was visible and restoring its selection. Stop unhooks events
 * and releases the button, controller and view.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Scout.Plugins.Core.Client.Drivers;
using Scout.Plugins.Core.Client.Units;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Explorer;
using Scout.Infrastructure.Client.Explorer.Launcher;
using Scout.Infrastructure.Client.Explorer.Docking;
using Scout.Infrastructure.Plugins;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Plugins.Core.Client.Explorer.Drivers
{
    public class DriversModule : IPlugin
    {
        #region fields

        private DriverControllerViewModel _driverController;

        private DriverControllerView _driverControllerView;

        private LauncherToggleButton _controllerButton;

        #endregion fields

        #region public methods

        public void Plug()
        {
            SettingsController.Instance.RegisterChangeHandler<UnitGroupsSetting>(UpdateUnitGroups);
        }

        public void UnPlug()
        {
            SettingsController.Instance.UnregisterChangeHandler<UnitGroupsSetting>(UpdateUnitGroups);
        }

        /// <summary>
        /// Flattens the units of all groups and passes them to the current controller. If Start's
        /// UI callback has not built the controller yet, the update is dropped.
        /// </summary>
        private void UpdateUnitGroups(UnitGroupsSetting obj)
        {
            Task
                .Factory
                .StartNew(() =>
                {
                    UnitsModel.Instance.GetUnitGroups(groups =>
                    {
                        ThreadExtensions.BeginInvokeInUiThread(() =>
                        {
                            var units = groups.SelectMany(g => g.Units).ToArray();

                            // The field is copied into a local so that the null check and the
                            // Update call act on the same instance.
                            var driverController = _driverController;

                            if (driverController != null)
                            {
                                driverController.Update(units);
                            }
                        });
                    });
                });
        }

        /// <summary>
        /// The nested callbacks fetch unit groups and then drivers. Only the innermost step touches
        /// UI objects, so it is marshalled to the UI thread.
        /// </summary>
        public void Start()
        {
            Task
                .Factory
                .StartNew(() =>
                {
                    UnitsModel.Instance.GetUnitGroups(units =>
                    {
                        DriversModel.Instance.GetDrivers(drivers =>
                        {
                            ThreadExtensions.BeginInvokeInUiThread(() =>
                            {
                                var driverController = new DriverControllerViewModel(drivers, units);
                                _driverController = driverController;
                                _driverControllerView = new DriverControllerView { Model = _driverController };
                                // Closed fires when the user closes the panel itself. The handler
                                // marks it hidden and unchecks the button, without undocking.
                                driverController.Closed += OnControllerClosedByUser;

                                InitLauncherButton();

                                // Subscribed last, once the controller and button exist, because
                                // the refill handler reopens the panel through both.
                                DriversModel.Instance.ModelFilled += OnCacheInvalidated;
                            });
                        });
                    });
                });
        }

        /// <summary>
        /// Unsubscribing first stops new rebuilds during teardown. A rebuild already queued on the
        /// UI thread finds the field cleared and returns.
        /// </summary>
        public void Stop()
        {
            DriversModel.Instance.ModelFilled -= OnCacheInvalidated;

            UnInitLauncherButton();

            var driverController = _driverController;
            if (driverController != null)
            {
                // Undocks the panel if it is visible and unchecks the button before the controller
                // is detached and closed.
                CloseController();
                driverController.Closed -= OnControllerClosedByUser;
                driverController.Close();
                _driverController = null;
            }

            var driverControllerView = _driverControllerView;
            if (driverControllerView != null)
            {
                driverControllerView.Model = null;
                _driverControllerView = null;
            }
        }

        #endregion

        #region private methods
        private void InitLauncherButton()
        {
            var iconUri = new Uri("pack://application:,,,/Scout.Plugins.Core.Client.Explorer;component/Drivers/ViewResources/Images/Drivers.png");
            _controllerButton = new LauncherToggleButton(iconUri, 4, Properties.Resources.DriverController_Title);
            _controllerButton.Checked += OnControllerButtonChecked;
            _controllerButton.Unchecked += OnControllerButtonUnchecked;

            ViewController.Instance.RegisterLauncherItem(_controllerButton);
        }

        /// <summary>
        /// Removes the button from the launcher but keeps the reference, so CloseController later
        /// in Stop can still uncheck it.
        /// </summary>
        private void UnInitLauncherButton()
        {
            if (_controllerButton != null)
            {
                _controllerButton.Checked -= OnControllerButtonChecked;
                _controllerButton.Unchecked -= OnControllerButtonUnchecked;

                ViewController.Instance.UnRegisterLauncherItem(_controllerButton);
            }
        }

        void OnControllerButtonChecked(object sender, System.EventArgs e)
        {
            OpenController();
        }

        private void OnControllerButtonUnchecked(object sender, System.EventArgs e)
        {
            CloseController();
        }

        /// <summary>
        /// Docks floating only when the panel is not visible, so a repeated open just reactivates
        /// it. Checking the button here keeps it in step when the panel is opened from code.
        /// </summary>
        private void OpenController()
        {
            if (_driverController == null) return;

            if (!_driverController.IsVisible) ViewController.Instance.Dock(_driverController, _driverControllerView, DockingPlace.Floating);

            _driverController.IsVisible = true;

            _controllerButton.IsChecked = true;

            ViewController.Instance.Activate(_driverController);
        }

        /// <summary>
        /// Only a visible controller is undocked; the panel is then marked hidden and the button
        /// unchecked.
        /// </summary>
        private void CloseController()
        {
            if (_driverController == null) return;

            if (_driverController.IsVisible) ViewController.Instance.Undock(_driverController);

            OnControllerClosed();
        }

        void OnControllerClosedByUser(object sender, EventArgs e)
        {
            OnControllerClosed();
        }

        /// <summary>
        /// Assumes the button exists, which holds once Start's UI callback has run
        /// InitLauncherButton.
        /// </summary>
        private void OnControllerClosed()
        {
            _driverController.IsVisible = false;
            _controllerButton.IsChecked = false;
        }

        /// <summary>
        /// Rebuilds the controller from freshly fetched units and drivers instead of updating it in
        /// place.
        /// </summary>
        private void OnCacheInvalidated(object sender, EventArgs e)
        {
            Task
                .Factory
                .StartNew(() =>
                              {
                                  UnitsModel.Instance.GetUnitGroups(units =>
                                  {
                                      DriversModel.Instance.GetDrivers(drivers =>
                                      {
                                          ThreadExtensions.BeginInvokeInUiThread(() =>
                                          {
                                              if (_driverController == null) return;

                                              var driverController = _driverController;

                                              var isVisible = driverController.IsVisible;

                                              // Visibility and selection are captured here so they
                                              // carry over to the replacement controller.
                                              var selectedItem = driverController.SelectedItem;

                                              // Must run before the field is replaced, because
                                              // CloseController undocks whatever _driverController
                                              // refers to.
                                              if (isVisible) CloseController();

                                              driverController = new DriverControllerViewModel(drivers, units);
                                              _driverControllerView = new DriverControllerView { Model = driverController };
                                              driverController.Closed += OnControllerClosedByUser;
                                              _driverController = driverController;

                                              // Reopening after the swap docks the new controller
                                              // and view, then re-checks the button.
                                              if (isVisible) OpenController();

                                              // Restores the captured selection; for example, an
                                              // item selected in the open panel stays selected
                                              // after a drivers refill.
                                              driverController.SelectedItem = selectedItem;
                                          });
                                      });
                                  });
                              });
        }
        #endregion
    }
}
