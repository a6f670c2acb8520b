using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Manager.Gateways2.Gateways;
using Scout.Plugins.Core.Client.Manager.Gateways2.GatewayInstance;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Platform2.Gateways;
using Scout.Plugins.Core.TerminalGateway;

namespace Scout.Plugins.Core.Client.Manager.Gateways2.Controller
{
    /// <summary>
    /// View model of P2 controller list page.
    /// </summary>
    public class P2GatewaysControllerViewModel : ViewModelBase
    {
        private readonly P2GatewaysController _controller;

        /// <summary>
        /// View constructor.
        /// </summary>
        /// <param name="controller">Controller</param>
        public P2GatewaysControllerViewModel(P2GatewaysController controller) {
            // Commands are created first because the Gateways setter calls InvalidateCommands,
            // which needs every command to exist; setting Gateways first would dereference null
            // commands.
            _controller = controller;
            InitCommands();
            Gateways = new ObservableCollection<P2GatewayViewModel>();
        }

        private ObservableCollection<P2GatewayViewModel> _gateways;

        /// <summary>
        /// Controller list
        /// </summary>
        public ObservableCollection<P2GatewayViewModel> Gateways {
            get { return _gateways; }
            private set {
                if (_gateways == value)
                    return;

                _gateways = value;
                RaisePropertyChanged(() => Gateways);
                InvalidateCommands();
            }
        }

        private P2GatewayViewModel _selectedGateway;

        /// <summary>
        /// Selected controller in the list
        /// </summary>
        public P2GatewayViewModel SelectedGateway {
            get { return _selectedGateway; }
            set {
                if (_selectedGateway == value)
                    return;

                _selectedGateway = value;

                // The menu header is refreshed before the change notification, so bindings that
                // react to SelectedGateway already see the matching header. A null selection
                // keeps the previous header.
                if (value != null)
                    AutoUpdateFirmwareContextMenuUpdate();

                RaisePropertyChanged(() => SelectedGateway);
                InvalidateCommands();
            }
        }

        public void AutoUpdateFirmwareContextMenuUpdate()
        {
            // The header names the action that a click would perform, so it is the opposite of the
            // current flag. A gateway with auto update on shows the "disable" text.
            if (_selectedGateway.EnableAutoUpdateFirmware)
                EnableAutoUpdateFirmwareContextMenuHeader =
                    Scout.Plugins.Core.Client.Manager.Properties.Resources.P2GatewaysControllerView_DisableAutoUpdateFirmware;
            else
                EnableAutoUpdateFirmwareContextMenuHeader =
                    Scout.Plugins.Core.Client.Manager.Properties.Resources.P2GatewaysControllerView_EnableAutoUpdateFirmware;
        }

        /// <summary>
        /// Busy state switcher
        /// </summary>
        public new bool IsBusy {
            get { return base.IsBusy; }
            // Every busy change re-queries all commands, because each CanExecute check depends on
            // IsBusy.
            set { base.IsBusy = value; InvalidateCommands(); }
        }

        /// <summary>
        /// Initialize commands
        /// </summary>
        private void InitCommands() {
            RefreshCommand = new DelegateCommand(Refresh, CanRefresh);
            AddCommand = new DelegateCommand(Add, CanAdd);
            DeleteCommand = new DelegateCommand(Delete, CanDelete);
            OpenCommand = new DelegateCommand(Open, CanOpen);
            EnableAutoUpdateFirmwareCommand = new DelegateCommand(EnableAutoUpdateFirmware, CanEnableAutoUpdateFirmware);
        }

        /// <summary>
        /// Refresh command
        /// </summary>
        public DelegateCommand RefreshCommand { get; private set; }

        /// <summary>
        /// Add command
        /// </summary>
        public DelegateCommand AddCommand { get; private set; }

        /// <summary>
        /// Delete command
        /// </summary>
        public DelegateCommand DeleteCommand { get; private set; }

        /// <summary>
        /// Open command
        /// </summary>
        public DelegateCommand OpenCommand { get; private set; }

        /// <summary>
        /// Enable/Disable AutoUpdate Firmware command
        /// </summary>
        public DelegateCommand EnableAutoUpdateFirmwareCommand { get; private set; }

        private bool _isConnected;
        /// <summary>
        /// Is site connection online
        /// </summary>
        public bool IsConnected{
            get { return _isConnected; }
            set {
                _isConnected = value;
                RaisePropertyChanged(() => IsConnected);
                InvalidateCommands();
            }
        }

        public string _enableAutoUpdateFirmwareContextMenuHeader;
        public string EnableAutoUpdateFirmwareContextMenuHeader {
            get { return _enableAutoUpdateFirmwareContextMenuHeader; }
            set {
                _enableAutoUpdateFirmwareContextMenuHeader = value;
                RaisePropertyChanged(() => EnableAutoUpdateFirmwareContextMenuHeader);
            }
        }

        /// <summary>
        /// Test opening controller
        /// </summary>
        /// <returns></returns>
        private bool CanOpen() {
            // Open, Delete and Add need a live site connection. The firmware toggle and Refresh do
            // not check IsConnected.
            return !IsBusy && SelectedGateway != null && IsConnected;
        }

        /// <summary>
        /// Test enable disable auto update firmware
        /// </summary>
        /// <returns></returns>
        private bool CanEnableAutoUpdateFirmware()
        {
            return !IsBusy && SelectedGateway != null;
        }

        /// <summary>
        /// Test add command
        /// </summary>
        /// <returns></returns>
        private bool CanAdd() {
            return !IsBusy && IsConnected;
        }

        /// <summary>
        /// Test deletion availability
        /// </summary>
        /// <returns></returns>
        private bool CanDelete() {
            return !IsBusy && SelectedGateway != null && IsConnected;
        }

        /// <summary>
        /// Refresh command availability
        /// </summary>
        /// <returns></returns>
        private bool CanRefresh() {
            return Gateways != null && !IsBusy;
        }

        /// <summary>
        /// Delete controller
        /// </summary>
        private void Delete() {
            // The selection is captured before the dialog opens, so the callback acts on the
            // gateway that was selected when Delete was invoked, even if the selection changes
            // while the question is shown.
            P2GatewayViewModel selectedGateway = SelectedGateway;
            // Check gateway selection
            if (selectedGateway == null)
                return;
            DialogHelper.ShowQuestion(
                Scout.Infrastructure.Client.Properties.Resources.DeleteConfirmationText,
                async b => {
                    // When a question is answered with YES, then delete gateway
                    if (b == true) {
                        IsBusy = true;
                        ObjectOperationResponse response =
                            await P2GatewaysModel.Instance.DeleteGateway(selectedGateway.GatewayId);
                        // If the server call fails or returns no response, the list and the cache
                        // are left untouched and only the busy state is cleared.
                        if (response == null || !response.Result) {
                            IsBusy = false;
                            return;
                        }
                        // Remove from view
                        SelectedGateway = null;
                        // The item is removed from the view before the controller cache, so both
                        // hold the same set only after this callback finishes.
                        Gateways.Remove(selectedGateway);
                        // Remove from cache
                        _controller?.DeleteGateway(selectedGateway.GatewayId);
                        IsBusy = false;
                    }
                }, MessageButtons.YesNo, Scout.Infrastructure.Client.Properties.Resources.DeleteConfirmationTitle);
        }

        /// <summary>
        /// Open controller administration
        /// </summary>
        private void Open() {
            P2GatewayViewModel selectedGateway = SelectedGateway;
            // Check gateway selection
            if (selectedGateway == null)
                return;
            _controller?.OpenGatewayInstance(selectedGateway.GatewayId);
        }

        /// <summary>
        /// Add new controller
        /// </summary>
        private void Add(){
            // Open new controller dialog
            P2GatewayInstanceEditViewModel viewModel = new P2GatewayInstanceEditViewModel();
            DialogHelper.ShowWindow(new P2GatewayInstanceEditView { Model = viewModel }, viewModel, async dialogResult => {
                    // Check cancel response
                    if (dialogResult != true)
                        return;

                    // Form request
                    GatewayCreationRequestV2 request = new GatewayCreationRequestV2() {
                        Login = viewModel.Login,
                        Password = viewModel.Password,
                        Name = viewModel.Name,
                        Description = viewModel.Description
                    };

                    // Create controller
                    IsBusy = true;
                    // A created gateway is added locally only when the response carries an id,
                    // because the new view model is keyed by that id.
                    ObjectIdResponse response =
                        await P2GatewaysModel.Instance.CreateGatewayV2(request);
                    // Check response
                    if (response == null || !response.Result || !response.Id.HasValue) {
                        IsBusy = false;
                        return;
                    }
                    // When success, process response
                    OnGatewayCreated(request, response.Id.Value);
                    // Off busy state
                    IsBusy = false;
                });
        }

        /// <summary>
        /// After created
        /// </summary>
        private void OnGatewayCreated(GatewayCreationRequestV2 request, int id) {
            // Create controller
            P2GatewayInfoV2 createdDevice = new P2GatewayInfoV2(id, request.Name, request.Description, 
                0, 0, null, 0, DateTime.MinValue, DateTime.MinValue, false);
            // Add to view
            Gateways.Add(new P2GatewayViewModel(createdDevice));
            // Add to cache
            _controller?.CreateGateway(createdDevice);
        }

        /// <summary>
        /// Refresh command
        /// </summary>
        public async void Refresh() {
            try {
                // On busy state
                IsBusy = true;
                IReadOnlyCollection<P2GatewayInfoV2> gateways;
                try {
                    // 1. Load topology
                    P2GatewayInfoCollectionV2 response =
                        await P2GatewaysModel.Instance.GetAllGatewaysV2();
                    // A missing response or a missing list leaves the current Gateways unchanged
                    // instead of clearing them.
                    if (response?.Gateways == null) {
                        IsBusy = false;
                        return;
                    }
                    // 2. Build local topology
                    gateways = response.Gateways;
                } catch (Exception ex) {
                    // Only a failed load is reported to the operator. Failures while building view
                    // models or notifying the controller fall through to the outer catch, which
                    // only clears the busy flag.
                    LogManager.ExceptionLog.ErrorException("Error while refresh", ex);
                    DialogHelper.ShowAlertMessage(Scout.Plugins.Core.Client.Manager.Properties.Resources.P2GatewaysControllerViewModel_RefreshError, null);
                    IsBusy = false;
                    return;
                }

                // The capacity is taken from the server count, and null entries are then skipped.
                // For example, 5 gateways with 1 null give 4 view models.
                List<P2GatewayViewModel> viewModels = new List<P2GatewayViewModel>(gateways.Count);
                foreach (var gateway in gateways)
                {
                    if (gateway == null) // Skip null items from server gateway list
                        continue;
                    var gatewayViewModel = new P2GatewayViewModel(gateway);
                    viewModels.Add(gatewayViewModel);
                }
                // 3. Refresh topology
                Gateways = new ObservableCollection<P2GatewayViewModel>(viewModels);
                // 4. Notify gateways presenter to update gateway list
                if (_controller != null) {
                    IsBusy = true;
                    try {
                        // The controller receives the raw server list, including any null entries
                        // that were skipped for the view. Its exceptions are swallowed so the page
                        // still leaves the busy state.
                        _controller.UpdateGatewaysList(gateways);
                    } catch (Exception) {
                    }
                }
                // 5. Off busy state
                IsBusy = false;
            }
            catch (Exception) {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Method to Enable or Disable the EnableAutoUpdateFirmware parameter of the selected gateway 
        /// and update it in the database
        /// </summary>
        private async void EnableAutoUpdateFirmware()
        {
            try
            {
                // On busy state
                IsBusy = true;

                if (SelectedGateway != null)
                {
                    // The flag is flipped locally before the server call, and the new value is
                    // what gets sent. The menu header is updated only after the server accepts
                    // the change; otherwise the flag is flipped back.
                    SelectedGateway.EnableAutoUpdateFirmware = !SelectedGateway.EnableAutoUpdateFirmware;
                    try
                    {
                        // Update enable auto update firmware
                        var response =
                            await P2GatewaysModel.Instance.UpdateGateway(new P2GatewayUpdateRequest(
                                SelectedGateway.GatewayId, SelectedGateway.EnableAutoUpdateFirmware));
                        if (response == null || !response.Result) {
                            SelectedGateway.EnableAutoUpdateFirmware = !SelectedGateway.EnableAutoUpdateFirmware;
                            IsBusy = false;
                            return;
                        }

                        AutoUpdateFirmwareContextMenuUpdate();
                    }
                    catch (Exception exc)
                    {
                        // A failed update reports through the refresh error text, and the locally
                        // flipped flag is reverted.
                        SelectedGateway.EnableAutoUpdateFirmware = !SelectedGateway.EnableAutoUpdateFirmware;
                        LogManager.ExceptionLog.ErrorException("Error while refresh", exc);
                        DialogHelper.ShowAlertMessage(
                            Scout.Plugins.Core.Client.Manager.Properties.Resources.P2GatewaysControllerViewModel_RefreshError,
                            null);
                        IsBusy = false;
                        return;
                    }
                }
                IsBusy = false;
            }
            catch (Exception)
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Invalidate commands
        /// </summary>
        public void InvalidateCommands() {
            RefreshCommand.RaiseCanExecuteChanged();
            AddCommand.RaiseCanExecuteChanged();
            DeleteCommand.RaiseCanExecuteChanged();
            OpenCommand.RaiseCanExecuteChanged();
            EnableAutoUpdateFirmwareCommand.RaiseCanExecuteChanged();
        }
    }
}
