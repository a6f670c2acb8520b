/*
 * Shows and manages the ports of one gateway in a tab: it loads their summaries, adds, edits and
 * removes ports, and starts and stops the selected one. Every change goes through the
 * P2GatewaysModel singleton, and on success the local list is patched rather than reloaded. Add
 * and edit open the same edit window in a do-while loop, with async callbacks that set a shared
 * isEditingEnded flag, check for duplicate port numbers and ask for confirmation when many
 * terminals are affected. IsConnected and SelectedPort drive command availability: each setter
 * re-raises CanExecuteChanged. IsBusy is set before each server call and cleared on every exit
 * path, including the catch blocks, which rethrow.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;

using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Gateways2;
using Scout.Plugins.Core.Client.Manager.Gateways2.GatewayInstance;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Devices.DataProviders;
using Scout.Plugins.Core.Platform2.GatewayPorts;
using Scout.Plugins.Core.Client.TerminalGateway.Protocols;
using Scout.Plugins.Core.Client.TerminalGateway.DataProviders;
using System.Text;

namespace Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Ports
{
    public class P2GatewayPortsViewModel : Infrastructure.Client.ViewModelBase, IP2GatewayInstanceTabViewModel
    {
        /// <summary>
        /// Set once in the constructor and used for the new port in the add dialog, for both edit
        /// view models and for the ports-info query in refresh.
        /// </summary>
        private readonly int gatewayId;
        private bool isConnected;
        /// <summary>
        /// Backing field for GatewayPorts. IsPortNumberDuplicated reads it directly, and refresh
        /// replaces the whole collection through the property setter.
        /// </summary>
        private ObservableCollection<P2GatewayPortInfoViewModel> _gatewayPorts;
        private P2GatewayPortInfoViewModel selectedPort;

        public bool IsConnected
        {
            get
            {
                return this.isConnected;
            }
            set
            {
                // The setter raises PropertyChanged even when the value is unchanged. Add, Start,
                // Stop and Refresh all test IsConnected, so their CanExecute state is re-raised
                // here too.
                this.isConnected = value;
                this.RaisePropertyChanged(nameof(this.IsConnected));

                this.UpdateAvailableCommands();
            }
        }

        /// <summary>
        /// Only refresh replaces the collection, so bindings get one change notification. The other
        /// handlers add and remove entries in place.
        /// </summary>
        public ObservableCollection<P2GatewayPortInfoViewModel> GatewayPorts
        {
            get
            {
                return this._gatewayPorts;
            }
            private set
            {
                this._gatewayPorts = value;
                this.RaisePropertyChanged(nameof(this.GatewayPorts));
            }
        }

        public P2GatewayPortInfoViewModel SelectedPort
        {
            get
            {
                return this.selectedPort;
            }
            set
            {
                // Edit, Remove, Start and Stop all depend on the selection, so every assignment
                // re-raises command availability, including the assignments the handlers make
                // after replacing an entry.
                this.selectedPort = value;
                this.RaisePropertyChanged(nameof(this.SelectedPort));

                this.UpdateAvailableCommands();
            }
        }

        /// <summary>
        /// Lets Refresh() load the list only once. The setter raises no change notification.
        /// </summary>
        private bool isRefreshed;

        public bool IsRefreshed
        {
            get
            {
                return this.isRefreshed;
            }
            private set
            {
                this.isRefreshed = value;
            }
        }

        public DelegateCommand RefreshCommand { get; private set; }

        public DelegateCommand AddPortCommand { get; private set; }

        public DelegateCommand EditPortCommand { get; private set; }

        public DelegateCommand RemovePortCommand { get; private set; }

        public DelegateCommand StartPortCommand { get; private set; }

        public DelegateCommand StopPortCommand { get; private set; }

        /// <summary>
        /// Starts with an empty list and loads nothing. Ports appear only after Refresh() or
        /// RefreshCommand runs, and those need a gateway id, not a connection.
        /// </summary>
        public P2GatewayPortsViewModel(int gatewayId)
        {
            this.gatewayId = gatewayId;
            this._gatewayPorts = new ObservableCollection<P2GatewayPortInfoViewModel>();

            this.SetupCommands();
        }

        #region Setup
        /// <summary>
        /// Edit and Remove share a predicate that only needs a selection and ignores IsConnected.
        /// Start and Stop also need a connection and a matching started state.
        /// </summary>
        private void SetupCommands()
        {
            this.AddPortCommand = new DelegateCommand(this.OnAddPortCommandExecute, this.OnAddPortCommandCanExecute);
            this.EditPortCommand = new DelegateCommand(this.OnEditPortCommandExecute, this.OnSelectedPortCommandCanExecute);
            this.RemovePortCommand = new DelegateCommand(this.OnRemovePortCommandExecute, this.OnSelectedPortCommandCanExecute);
            this.StartPortCommand = new DelegateCommand(this.OnStartPortCommandExecute, this.OnStartPortCommandCanExecute);
            this.StopPortCommand = new DelegateCommand(this.OnStopPortCommandExecute, this.OnStopPortCommandCanExecute);
            this.RefreshCommand = new DelegateCommand(this.OnRefreshCommandExecute, this.OnRefreshCommandCanExecute);
        }

        /// <summary>
        /// The null-conditionals let this run before SetupCommands has assigned the commands.
        /// RefreshCommand is re-raised here as well.
        /// </summary>
        private void UpdateAvailableCommands()
        {
            this.RefreshCommand?.RaiseCanExecuteChanged();
            this.AddPortCommand?.RaiseCanExecuteChanged();
            this.EditPortCommand?.RaiseCanExecuteChanged();
            this.RemovePortCommand?.RaiseCanExecuteChanged();
            this.StartPortCommand?.RaiseCanExecuteChanged();
            this.StopPortCommand?.RaiseCanExecuteChanged();
        }

        #endregion

        #region Add command

        /// <summary>
        /// Opens the edit window for a new port. The server call is made only after the input
        /// passes the null checks and the duplicate port-number check, and after any confirmation.
        /// </summary>
        private void OnAddPortCommandExecute()
        {
            P2GatewayPortEditViewModel viewModel = null;

            // A blank port with no assigned terminals, empty name and description, and the socket
            // data provider and data protocol as defaults. Only GetGatewayPort's result is sent to
            // the server; this model is not.
            P2GatewayPortViewModel newPort = new P2GatewayPortViewModel(new int[] { }, 0, this.gatewayId, string.Empty, string.Empty,
                Core.CoreDataProviders.ScoutDataProviders.ScoutSocket,
                Core.CoreProtocols.ScoutProtocols.ScoutData,
                null,
                null);

            // The true argument opens the view model in add mode. The edit handler passes
            // isAddView: false.
            viewModel = new P2GatewayPortEditViewModel(this.gatewayId, newPort, true);

            var view = new P2GatewayPortEditView()
            {
                Model = viewModel
            };

            // Shared with the callbacks below. It is false only after a duplicate port number or a
            // rejected confirmation, and then the loop shows the same window and view model again
            // if the flag is still false when the condition is checked.
            bool isEditingEnded = true;

            do
            {
                DialogHelper.ShowWindow(view, viewModel, async (dialogResult) =>
                {
                    // Both false and null dialog results count as a cancel.
                    if (!(dialogResult == true))
                    {
                        // We are done, no changes saved
                        isEditingEnded = true;
                        this.IsBusy = false;
                        return;
                    }

                    // A null result from GetGatewayPort counts as invalid input, and the dialog
                    // ends without a server call.
                    P2GatewayPortViewModel portModel = viewModel.GetGatewayPort();

                    if (portModel == null)
                    {
                        // Invalid user input
                        isEditingEnded = true;
                        this.IsBusy = false;
                        return;
                    }

                    this.IsBusy = true;

                    try
                    {
                        if (portModel.AssignedTerminals == null)
                        {
                            // Invalid user selected input
                            this.IsBusy = false;
                            isEditingEnded = true;
                            return;
                        }

                        // Precondition: the data provider configuration must implement
                        // IDeviceDataProviderConfigurationWithPort. Otherwise the cast throws, and
                        // the catch below clears busy state and rethrows.
                        uint newPortNumber = ((IDeviceDataProviderConfigurationWithPort) portModel.DataProviderConfiguration)
                            .GetPortNumer();

                        // Passes the new model's own PortId, so an existing entry with that same
                        // id is skipped in the comparison.
                        bool isPortNumberDuplicated = IsPortNumberDuplicated(newPortNumber, portModel.PortId);

                        // Confirmation is needed only while the terminal tree is visible and the
                        // total reaches NumberToWarn, or is zero, or the assigned share reaches
                        // RatioToWarn. The zero case is tested before the ratio, so the ratio is
                        // only computed for a nonzero total. The 1.0d forces floating-point
                        // division: 3 of 10 terminals gives 0.3, where integer division would give
                        // 0.
                        bool shouldConfirmUpdate = (viewModel.TerminalTreeVisibility == System.Windows.Visibility.Visible
                            && (viewModel.TotalTerminalsNumber >= TerminalsAndUnitsInvolvingOperationsConstants.NumberToWarn
                                || viewModel.TotalTerminalsNumber == 0
                                || portModel.AssignedTerminals.Count * 1.0d / viewModel.TotalTerminalsNumber >= TerminalsAndUnitsInvolvingOperationsConstants.RatioToWarn));

                        // The duplicate check runs before the confirmation, so the user is never
                        // asked to confirm a port that would be rejected anyway.
                        if (isPortNumberDuplicated)
                        {
                            DialogHelper.ShowMessage(
                                string.Format(Scout.Plugins.Core.Client.Manager.Properties.Resources.GatewayPortsView_PortNumberAlreadyInUseFormat, newPortNumber).ToString(),
                                MessageButtons.OK, async (isOk) =>
                                {
                                    // Keeps editing open so the user can change the port number.
                                    isEditingEnded = false;
                                    this.IsBusy = false;
                                });
                            return;
                        }

                        // The question shows the number of newly assigned terminals.
                        if (shouldConfirmUpdate)
                        {
                            DialogHelper.ShowQuestion(
                                $"{Scout.Plugins.Core.Client.Manager.Properties.Resources.TerminalsOrUnitsInvolvingOperations_QuestionNewObjects}{portModel.AssignedTerminals.Count}",
                                async (isOk) =>
                                {
                                    if (isOk == true)
                                    {
                                        // The flag is set before the await, because the loop check
                                        // does not wait for the creation to finish.
                                        isEditingEnded = true;
                                        await this.CreateGatewayPort(portModel, viewModel);
                                    }
                                    else
                                    {
                                        // User rejected
                                        this.IsBusy = false;
                                        // A rejected confirmation returns to the edit window, not
                                        // to the list.
                                        isEditingEnded = false;
                                    }
                                });

                            return;
                        }

                        // Neither the duplicate nor the confirmation branch applied, so the port
                        // is created directly.
                        isEditingEnded = true;
                        await this.CreateGatewayPort(portModel, viewModel);
                    }
                    catch
                    {
                        // Clears busy state and re-raises command availability before rethrowing,
                        // so a failure does not leave the tab blocked.
                        this.IsBusy = false;
                        this.UpdateAvailableCommands();
                        throw;
                    }
                });
            }
            while (!isEditingEnded);
        }

        /// <summary>
        /// Sends a create request built from the edited model. On success it appends a summary
        /// entry to the list instead of reloading it, and it clears busy state on both outcomes.
        /// </summary>
        private async Task CreateGatewayPort(P2GatewayPortViewModel portViewModel, P2GatewayPortEditViewModel viewModel)
        {
            P2GatewayPortCreateRequest request = new P2GatewayPortCreateRequest(portViewModel.GatewayId,
                portViewModel.PortName,
                portViewModel.Description,
                portViewModel.Protocol,
                portViewModel.DataProvider,
                portViewModel.ProtocolConfiguration,
                portViewModel.DataProviderConfiguration,
                portViewModel.AssignedTerminals);

            ObjectIdResponse response = await
                P2GatewaysModel.Instance?.CreateGatewayPort(request);

            // The request counts as failed if there is no response, a false Result or no new id.
            // In that case the list is left unchanged.
            if (response == null || !response.Result || response.Id == null)
            {
                this.IsBusy = false;
                this.UpdateAvailableCommands();
                return;
            }

            // If no protocol editor is registered for the chosen protocol, the display text stays
            // empty.
            string protocolConfigurationDisplayText = string.Empty;

            IDeviceDataProtocolEditor protocolEditor
                = DeviceDataProtocolViewController.Instance?.GetConfigurationEditor(portViewModel.Protocol);

            if (protocolEditor != null)
            {
                protocolConfigurationDisplayText = protocolEditor.GetConfigurationDisplayText(portViewModel.ProtocolConfiguration);
            }

            // The same fallback applies to the data provider: without an editor the text stays
            // empty.
            string dataProviderConfigurationDisplayText = string.Empty;

            IDeviceDataProviderEditor dataProviderEditor
                = DeviceDataProviderViewController.Instance?.GetConfigurationEditor(portViewModel.DataProvider);

            if (dataProviderEditor != null)
            {
                dataProviderConfigurationDisplayText = dataProviderEditor.GetConfigurationDisplayText(portViewModel.DataProviderConfiguration);
            }

            // The entry uses the server-assigned id and starts in the NotStarted state. The
            // protocol and provider titles come from the edit view model's selections, and the
            // port number is nullable, so a configuration without a port yields null.
            this.GatewayPorts?.Add(new P2GatewayPortInfoViewModel(response.Id.Value,
                portViewModel.PortName,
                true,
                Scout.Plugins.Core.TerminalGateway.Ports.GatewayPortState.NotStarted,
                viewModel?.Protocol?.Title,
                viewModel?.DataProvider?.Title,
                dataProviderConfigurationDisplayText,
                protocolConfigurationDisplayText,
                ((IDeviceDataProviderConfigurationWithPort)portViewModel?.DataProviderConfiguration)?.GetPortNumer()
                ));

            this.IsBusy = false;
            this.UpdateAvailableCommands();
        }

        #endregion

        #region Edit command
        /// <summary>
        /// Loads the full port from the server, because the list holds only summaries. It then runs
        /// the same dialog loop as add, comparing the terminal assignment with the one that was
        /// loaded.
        /// </summary>
        private async void OnEditPortCommandExecute()
        {
            P2GatewayPortInfoViewModel p2GatewayPort = this.SelectedPort;

            if (p2GatewayPort == null)
            {
                return;
            }

            this.IsBusy = true;

            // Busy is set before the fetch. A null port clears busy and shows the not-ready
            // message without opening the dialog.
            P2GatewayPortViewModel port = await P2GatewaysModel.Instance?.GetPort(p2GatewayPort.PortId);

            if (port == null)
            {
                this.IsBusy = false;
                DialogHelper.ShowMessage(Resources.GatewayPortsView_PortNotReady);
                return;
            }

            // A null terminal list is treated as empty, so the diff below still works for ports
            // with no assignment.
            HashSet<int> initiallySelectedTerminals = new HashSet<int>(port.AssignedTerminals ?? new int[] { });

            P2GatewayPortEditViewModel viewModel = null;
            // The view model is created once, outside the loop, so a re-shown window keeps the
            // user's earlier input.
            viewModel = new P2GatewayPortEditViewModel(this.gatewayId, port, isAddView: false);

            var view = new P2GatewayPortEditView()
            {
                Model = viewModel
            };

            bool isEditingEnded = true;

            do
            {
                DialogHelper.ShowWindow(view, viewModel, async (dialogResult) =>
                {
                    if (!(dialogResult == true))
                    {
                        // We are done, no changes saved
                        isEditingEnded = true;
                        this.IsBusy = false;
                        return;
                    }

                    // Set to false before validation. The invalid-input exits below set it back to
                    // true, and the duplicate and rejected-confirmation paths leave it false.
                    isEditingEnded = false;

                    P2GatewayPortViewModel editedPortModel = viewModel.GetGatewayPort();

                    if (editedPortModel == null)
                    {
                        // Invalid user input
                        this.IsBusy = false;
                        isEditingEnded = true;
                        return;
                    }

                    try
                    {
                        if (editedPortModel.AssignedTerminals == null)
                        {
                            // Invalid user selected input
                            this.IsBusy = false;
                            isEditingEnded = true;
                            return;
                        }

                        // The sets are compared in both directions: loaded {1,2,3} and edited
                        // {2,3,4} give removed {1} and added {4}.
                        HashSet<int> newAssignedTerminals =
                            new HashSet<int>(editedPortModel.AssignedTerminals);

                        HashSet<int> removedAssignedTerminals =
                            new HashSet<int>(initiallySelectedTerminals);

                        removedAssignedTerminals.ExceptWith(newAssignedTerminals);

                        HashSet<int> addedAssignedTerminals =
                            new HashSet<int>(newAssignedTerminals);

                        addedAssignedTerminals.ExceptWith(initiallySelectedTerminals);

                        // The same cast precondition as in add applies. A configuration without a
                        // port interface throws into the catch.
                        uint newPortNumber = ((IDeviceDataProviderConfigurationWithPort)editedPortModel.DataProviderConfiguration)
                            .GetPortNumer();

                        // Uses the loaded port's id, so keeping the port's own current number is
                        // not reported as a duplicate.
                        bool isPortNumberDuplicated = IsPortNumberDuplicated(newPortNumber, port.PortId);

                        // Unlike add, any removed terminal forces confirmation while the tree is
                        // visible. The ratio counts changes in both directions: with removed {1},
                        // added {4} and 10 total, it is 2/10 = 0.2.
                        bool shouldConfirmUpdate = (viewModel.TerminalTreeVisibility == System.Windows.Visibility.Visible
                            && (viewModel.TotalTerminalsNumber >= TerminalsAndUnitsInvolvingOperationsConstants.NumberToWarn
                                || viewModel.TotalTerminalsNumber == 0
                                || removedAssignedTerminals.Count > 0
                                || (removedAssignedTerminals.Count + addedAssignedTerminals.Count) * 1.0d / viewModel.TotalTerminalsNumber >= TerminalsAndUnitsInvolvingOperationsConstants.RatioToWarn));

                        if (isPortNumberDuplicated)
                        {
                            DialogHelper.ShowMessage(
                                string.Format(Scout.Plugins.Core.Client.Manager.Properties.Resources.GatewayPortsView_PortNumberAlreadyInUseFormat, newPortNumber),
                                MessageButtons.OK, async (isOk) =>
                                {
                                    isEditingEnded = false;
                                    this.IsBusy = false;
                                });
                            return;
                        }

                        if (shouldConfirmUpdate)
                        {
                            // The question lists the added and removed counts on separate lines.
                            StringBuilder builder = new StringBuilder();
                            builder.AppendLine($"{Scout.Plugins.Core.Client.Manager.Properties.Resources.TerminalsOrUnitsInvolvingOperations_QuestionNewObjects}{addedAssignedTerminals.Count}");
                            builder.AppendLine($"{Scout.Plugins.Core.Client.Manager.Properties.Resources.TerminalsOrUnitsInvolvingOperations_QuestionRemovedObjects}{removedAssignedTerminals.Count}");

                            DialogHelper.ShowQuestion(builder.ToString(),
                                async (isOk) =>
                                {
                                    if (isOk == true)
                                    {
                                        isEditingEnded = true;
                                        // As in add, the flag is set before the await so the loop
                                        // ends even while the save is still running.
                                        await this.SavePortChanges(editedPortModel, viewModel);
                                    }
                                    else
                                    {
                                        // User rejected
                                        isEditingEnded = false;
                                        this.IsBusy = false;
                                    }
                                });

                            return;
                        }

                        isEditingEnded = true;
                        await this.SavePortChanges(editedPortModel, viewModel);
                    }
                    catch
                    {
                        this.IsBusy = false;
                        this.UpdateAvailableCommands();
                        throw;
                    }
                });
            }
            while (!isEditingEnded);
        }

        /// <summary>
        /// Sends an update request. On success it replaces the selected list entry with a new
        /// summary built from the edited model, then reselects that entry.
        /// </summary>
        private async Task SavePortChanges(P2GatewayPortViewModel editedPortModel, P2GatewayPortEditViewModel viewModel)
        {
            P2GatewayPortUpdateRequest request = new P2GatewayPortUpdateRequest(editedPortModel.PortId,
                editedPortModel.GatewayId,
                editedPortModel.PortName,
                editedPortModel.Description,
                editedPortModel.Protocol,
                editedPortModel.DataProvider,
                editedPortModel.ProtocolConfiguration,
                editedPortModel.DataProviderConfiguration,
                editedPortModel.AssignedTerminals);

            ObjectOperationResponse response = await
                P2GatewaysModel.Instance?.UpdateGatewayPort(request);

            // A failed update leaves the list and selection unchanged.
            if (response == null || !response.Result)
            {
                this.IsBusy = false;
                this.UpdateAvailableCommands();
                return;
            }

            // The entry is removed and a new one is added, so the edited port moves to the end of
            // the list.
            this.GatewayPorts?.Remove(this.SelectedPort);

            string protocolConfigurationDisplayText = string.Empty;

            IDeviceDataProtocolEditor protocolEditor
                = DeviceDataProtocolViewController.Instance?.GetConfigurationEditor(editedPortModel.Protocol);

            if (protocolEditor != null)
            {
                protocolConfigurationDisplayText = protocolEditor.GetConfigurationDisplayText(editedPortModel.ProtocolConfiguration);
            }

            string dataProviderConfigurationDisplayText = string.Empty;

            IDeviceDataProviderEditor dataProviderEditor
                = DeviceDataProviderViewController.Instance?.GetConfigurationEditor(editedPortModel.DataProvider);

            if (dataProviderEditor != null)
            {
                dataProviderConfigurationDisplayText = dataProviderEditor.GetConfigurationDisplayText(editedPortModel.DataProviderConfiguration);
            }

            // The rebuilt entry always starts in the NotStarted state with the flag true, the same
            // as a newly created port.
            P2GatewayPortInfoViewModel newPortInfoViewModel
                = new P2GatewayPortInfoViewModel(editedPortModel.PortId,
                    editedPortModel.PortName,
                    true,
                    Scout.Plugins.Core.TerminalGateway.Ports.GatewayPortState.NotStarted,
                    viewModel?.Protocol?.Title,
                    viewModel?.DataProvider?.Title,
                    dataProviderConfigurationDisplayText,
                    protocolConfigurationDisplayText,
                    ((IDeviceDataProviderConfigurationWithPort)editedPortModel?.DataProviderConfiguration)?.GetPortNumer());

            this.GatewayPorts?.Add(newPortInfoViewModel);
            // Reselecting re-raises command availability through the SelectedPort setter.
            this.SelectedPort = newPortInfoViewModel;

            this.IsBusy = false;
            this.UpdateAvailableCommands();
        }

        /// <summary>
        /// Returns true when another list entry already uses this port number. A null number, null
        /// entries, entries with no number and the entry with currentPortId never count as a match.
        /// For example, ports A:5000 and B:5001: editing A to 5001 returns true, and keeping it at
        /// 5000 returns false.
        /// </summary>
        private bool IsPortNumberDuplicated(uint? portNumber, int currentPortId)
        {
            if (portNumber == null)
            {
                return false;
            }

            // Checks only the locally loaded list. Ports that were not loaded by a refresh are not
            // compared.
            foreach (P2GatewayPortInfoViewModel myPort in this._gatewayPorts)
            {
                if (myPort == null
                    || myPort.PortNumber == null)
                {
                    continue;
                }

                if (myPort.PortId == currentPortId)
                {
                    continue;
                }

                if (myPort.PortNumber == portNumber)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Remove command
        /// <summary>
        /// Asks for confirmation first. After a successful delete it removes the entry and clears
        /// the selection.
        /// </summary>
        private void OnRemovePortCommandExecute()
        {
            P2GatewayPortInfoViewModel portModel = this.SelectedPort;

            if (portModel == null)
            {
                return;
            }

            // The arguments are the message, the callback, the Yes/No buttons and the title, in
            // that order.
            DialogHelper.ShowQuestion(Scout.Infrastructure.Client.Properties.Resources.DeleteConfirmationText,
                async (b) =>
                {
                    // A No or null answer returns before any busy state is set.
                    if (!(b == true))
                    {
                        return;
                    }

                    try
                    {
                        this.IsBusy = true;

                        ObjectOperationResponse response = await
                            P2GatewaysModel.Instance?.DeleteGatewayPort(portModel.PortId);

                        // On failure busy is cleared and the entry stays in the list.
                        if (response == null || !response.Result)
                        {
                            this.IsBusy = false;
                            return;
                        }
                        this.GatewayPorts?.Remove(this.SelectedPort);
                        // Clearing the selection disables the commands that need a selected port.
                        this.SelectedPort = null;

                        this.IsBusy = false;
                        this.UpdateAvailableCommands();
                    }
                    catch
                    {
                        this.IsBusy = false;
                        this.UpdateAvailableCommands();
                        throw;
                    }
                }, MessageButtons.YesNo, Scout.Infrastructure.Client.Properties.Resources.DeleteConfirmationTitle);
        }

        #endregion

        #region Start and Strop commands

        /// <summary>
        /// The selected port is captured before the await, so a later selection change does not
        /// alter which entry is replaced.
        /// </summary>
        private async void OnStartPortCommandExecute()
        {
            P2GatewayPortInfoViewModel currentSelectedPort = this.SelectedPort;
            if (currentSelectedPort == null)
            {
                return;
            }

            try
            {
                this.IsBusy = true;

                int portId = currentSelectedPort.PortId;

                ObjectOperationResponse response = await
                    P2GatewaysModel.Instance?.StartGatewyPort(portId);

                // A failed start leaves the entry unchanged.
                if (response == null || !response.Result)
                {
                    this.IsBusy = false;
                    return;
                }

                // The entry is replaced rather than mutated, using the same fields except for the
                // third constructor argument.
                this.GatewayPorts?.Remove(currentSelectedPort);

                // Passes true as the third argument where the stop handler passes false. The state
                // value is NotStarted in both handlers.
                P2GatewayPortInfoViewModel newPortInfoViewModel
                    = new P2GatewayPortInfoViewModel(currentSelectedPort.PortId,
                        currentSelectedPort.PortName,
                        true,
                        Scout.Plugins.Core.TerminalGateway.Ports.GatewayPortState.NotStarted,
                        currentSelectedPort.ProtocolName,
                        currentSelectedPort.ProviderName,
                        currentSelectedPort.ProviderConfigurationDisplayText,
                        currentSelectedPort.ProtocolConfigurationDisplayText,
                        currentSelectedPort.PortNumber);

                this.GatewayPorts?.Add(newPortInfoViewModel);
                // Reselecting the new entry re-evaluates Start and Stop against it.
                this.SelectedPort = newPortInfoViewModel;

                this.IsBusy = false;
                this.UpdateAvailableCommands();
            }
            catch
            {
                this.IsBusy = false;
                this.UpdateAvailableCommands();
                throw;
            }
        }
        /// <summary>
        /// Mirrors the start handler, but calls StopGatewyPort and rebuilds the entry with false as
        /// the third argument.
        /// </summary>
        private async void OnStopPortCommandExecute()
        {
            P2GatewayPortInfoViewModel currentSelectedPort = this.SelectedPort;
            if (currentSelectedPort == null)
            {
                return;
            }

            try
            {
                int portId = currentSelectedPort.PortId;

                this.IsBusy = true;
                ObjectOperationResponse response = await
                    P2GatewaysModel.Instance?.StopGatewyPort(portId);

                // On failure busy is cleared and the entry is kept.
                if (response == null || !response.Result)
                {
                    this.IsBusy = false;
                    return;
                }

                this.GatewayPorts?.Remove(currentSelectedPort);

                P2GatewayPortInfoViewModel newPortInfoViewModel
                    = new P2GatewayPortInfoViewModel(currentSelectedPort.PortId,
                        currentSelectedPort.PortName,
                        false,
                        Scout.Plugins.Core.TerminalGateway.Ports.GatewayPortState.NotStarted,
                        currentSelectedPort.ProtocolName,
                        currentSelectedPort.ProviderName,
                        currentSelectedPort.ProviderConfigurationDisplayText,
                        currentSelectedPort.ProtocolConfigurationDisplayText,
                        currentSelectedPort.PortNumber);

                this.GatewayPorts?.Add(newPortInfoViewModel);
                this.SelectedPort = newPortInfoViewModel;

                this.IsBusy = false;
                this.UpdateAvailableCommands();
            }
            catch
            {
                this.IsBusy = false;
                this.UpdateAvailableCommands();
                throw;
            }
        }

        #endregion

        #region Refresh command

        /// <summary>
        /// Adding needs only a connection, not a selection.
        /// </summary>
        private bool OnAddPortCommandCanExecute()
        {
            return this.IsConnected;
        }

        private bool OnSelectedPortCommandCanExecute()
        {
            return this.SelectedPort != null;
        }

        /// <summary>
        /// Start and Stop are exclusive on IsStarted, so at most one of them is enabled for a
        /// selected, connected port.
        /// </summary>
        private bool OnStartPortCommandCanExecute()
        {
            P2GatewayPortInfoViewModel model = this.SelectedPort;
            return model != null && this.IsConnected && !model.IsStarted;
        }

        private bool OnStopPortCommandCanExecute()
        {
            P2GatewayPortInfoViewModel model = this.SelectedPort;
            return model != null && this.IsConnected && model.IsStarted;
        }

        /// <summary>
        /// Refresh needs a connection. The Refresh() method below calls the handler directly and
        /// does not check this predicate.
        /// </summary>
        private bool OnRefreshCommandCanExecute()
        {
            return this.IsConnected;
        }

        /// <summary>
        /// Reloads every port summary for the gateway and restores the previous selection by id.
        /// </summary>
        private async void OnRefreshCommandExecute()
        {
            this.IsBusy = true;

            P2GatewayPortInfoViewModel selectedPort = null;

            // The id is captured before the await so the selection can be found again among the
            // new objects.
            int? currentSelectedPortId = this.SelectedPort?.PortId;

            IReadOnlyCollection<P2GatewayPortInfoViewModel> portsInfo =
                await P2GatewaysModel.Instance?.GetGatewayPortsInfo(this.gatewayId);

            // A null result leaves the old list and selection as they are.
            if (portsInfo == null)
            {
                this.IsBusy = false;
                return;
            }

            // The list is built in a separate collection and swapped in once, so bound views get a
            // single replacement instead of one event per port.
            ObservableCollection<P2GatewayPortInfoViewModel> myPorts = new ObservableCollection<P2GatewayPortInfoViewModel>();

            foreach (P2GatewayPortInfoViewModel port in portsInfo)
            {
                if (port == null)
                {
                    continue;
                }

                myPorts.Add(port);

                // If the previously selected id is no longer present, selectedPort stays null and
                // the selection is cleared.
                if (currentSelectedPortId != null
                    && currentSelectedPortId == port.PortId)
                {
                    selectedPort = port;
                }
            }

            this.GatewayPorts = myPorts;

            // Setting the selection also re-raises command availability for the new list.
            this.SelectedPort = selectedPort;

            this.IsBusy = false;
        }

        /// <summary>
        /// Loads the list only on the first call; later calls return at once, and RefreshCommand is
        /// the way to reload.
        /// </summary>
        public void Refresh()
        {
            if (this.IsRefreshed)
            {
                return;
            }
            // The handler is async void, so control returns here at its first await and
            // IsRefreshed is set before the list arrives.
            this.OnRefreshCommandExecute();

            this.IsRefreshed = true;
        }

        #endregion
    }
}
