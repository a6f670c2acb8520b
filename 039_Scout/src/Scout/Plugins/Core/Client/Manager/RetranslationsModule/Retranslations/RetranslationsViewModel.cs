/*
 * Keeps an observable list of retranslations and provides add, edit, delete, start, stop and
 * refresh commands. Each command calls RetranslationsModel.Instance, and also
 * TerminalsModel.Instance when it needs terminal lists, and then changes the collection or the
 * selection. Refresh rebuilds the whole collection from server previews and merges in error colors
 * and message counters taken from retranslator statuses. The collection stays null until a refresh
 * assigns it. Add and edit open a create-or-edit window and ask for confirmation when many
 * terminals are involved. Every command needs IsConnected true and IsBusy false, and each setter
 * that changes these inputs re-evaluates all six commands.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Infrastructure.Client.Properties;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Terminals;
using Scout.Plugins.Core.Retranslations;
using Scout.Plugins.Core.Translations.Channel.Configuration;
using Scout.Plugins.Core.Translations.Protocol.Configuration;
using ManagerResources = Scout.Plugins.Core.Client.Manager.Properties.Resources;

namespace Scout.Plugins.Core.Client.Manager.RetranslationsModule.Retranslations
{
    public sealed class RetranslationsViewModel : ViewModelBase
    {
        /// <summary>
        /// Null until the first successful refresh. Add, start, stop and update reach it through
        /// ?., so before any refresh they leave the list untouched.
        /// </summary>
        private ObservableCollection<RetranslationViewModel> retranslations;
        private RetranslationViewModel selectedRetranslation;
        private bool isConnected;

        public ObservableCollection<RetranslationViewModel> Retranslations
        {
            get { return retranslations; }
            // Only refresh assigns a new collection here; the other commands add and remove items
            // in the existing one. A new instance also re-evaluates commands, because their
            // availability depends on list state.
            private set
            {
                retranslations = value;
                RaisePropertyChanged(nameof(Retranslations));
                RaiseAllCommandsCanExecuteChanged();
            }
        }

        public RetranslationViewModel SelectedRetranslation
        {
            get { return selectedRetranslation; }
            // Edit, delete, start and stop all need a selected item, and start and stop also read
            // its IsStarted, so every selection change re-evaluates the commands.
            set
            {
                selectedRetranslation = value;
                RaisePropertyChanged(nameof(SelectedRetranslation));
                RaiseAllCommandsCanExecuteChanged();
            }
        }

        public bool IsConnected
        {
            get { return isConnected; }
            // Nothing in this class sets it. While it is false, every Can* property is false and
            // all commands are disabled.
            set
            {
                isConnected = value;
                RaisePropertyChanged(nameof(IsConnected));
                RaiseAllCommandsCanExecuteChanged();
            }
        }

        /// <summary>
        /// Hides the base property so that changing the busy state also refreshes the commands.
        /// Every CanExecute predicate includes !IsBusy, so all six commands are disabled while a
        /// request is in progress. Code that writes base.IsBusy directly skips this refresh.
        /// </summary>
        public new bool IsBusy
        {
            get { return base.IsBusy; }
            set
            {
                base.IsBusy = value;
                RaiseAllCommandsCanExecuteChanged();
            }
        }

        public DelegateCommand AddCommand => addCommand;
        private readonly DelegateCommand addCommand;

        /// <summary>
        /// The public Can* properties do not check the busy state; the private *_CanExecute
        /// predicates near the end of the class add !IsBusy.
        /// </summary>
        public bool CanAdd => IsConnected;

        public DelegateCommand EditCommand => editCommand;
        private readonly DelegateCommand editCommand;

        public bool CanEdit => IsConnected && SelectedRetranslation != null;

        public DelegateCommand DeleteCommand => deleteCommand;
        private readonly DelegateCommand deleteCommand;

        public bool CanDelete => IsConnected && SelectedRetranslation != null;

        public DelegateCommand StartCommand => startCommand;
        private readonly DelegateCommand startCommand;

        /// <summary>
        /// Start needs the selected item to be stopped and stop needs it to be started, so at most
        /// one of the two is enabled at a time.
        /// </summary>
        public bool CanStart => IsConnected && SelectedRetranslation != null && !SelectedRetranslation.IsStarted;

        public DelegateCommand StopCommand => stopCommand;
        private readonly DelegateCommand stopCommand;

        public bool CanStop => IsConnected && SelectedRetranslation != null && SelectedRetranslation.IsStarted;

        public DelegateCommand RefreshCommand => refreshCommand;
        private readonly DelegateCommand refreshCommand;

        public bool CanRefresh => IsConnected;

        /// <summary>
        /// Binds each command to its execute handler and to a predicate that combines the matching
        /// Can* property with the busy check.
        /// </summary>
        internal RetranslationsViewModel()
        {
            addCommand = new DelegateCommand(AddCommand_OnExecute, AddCommand_CanExecute);
            editCommand = new DelegateCommand(EditCommand_OnExecute, EditCommand_CanExecute);
            deleteCommand = new DelegateCommand(DeleteCommand_OnExecute, DeleteCommand_CanExecute);
            startCommand = new DelegateCommand(StartCommand_OnExecute, StartCommand_CanExecute);
            stopCommand = new DelegateCommand(StopCommand_OnExecute, StopCommand_CanExecute);
            refreshCommand = new DelegateCommand(RefreshCommand_OnExecute, RefreshCommand_CanExecute);
        }

        /// <summary>
        /// Loads the licensed terminals, opens the create window for a blank retranslation and,
        /// after the user confirms, sends the creation request. Busy is set at the start and
        /// cleared on every exit path.
        /// </summary>
        private async void AddCommand_OnExecute()
        {
            IsBusy = true;

            // A null response or a null preview array ends the command and clears the busy flag,
            // and no window is shown.
            var allLicensedTerminals = await (TerminalsModel.Instance?.GetLicensedTerminalPreviews());

            if (allLicensedTerminals?.TerminalPreviews == null)
            {
                IsBusy = false;

                return;
            }

            // A null preview marks the retranslation as new. Both the channel type and the
            // protocol type start at ScoutTranslations.Scout3, no terminals are assigned, and both
            // counters are zero.
            var viewModel = new RetranslationCreateOrEditViewModel(
                retranslationPreviewDto:    null,
                hasError:                   false,
                errorColor:                 ErrorColorType.Unknown,
                channelTypeGuid:            Core.CoreTranslations.ScoutTranslations.Scout3,
                protocolTypeGuid:           Core.CoreTranslations.ScoutTranslations.Scout3,
                channelConfiguration:       null,
                protocolConfiguration:      null,
                originalAssignedTerminalIds:null,
                allLicensedTerminals:       allLicensedTerminals.TerminalPreviews,
                retranslationTerminalIds:   null,
                retranslatedMessagesCount:  0,
                enqueuedMessagesCount:      0
            );

            // If the loop repeats, the same window and the same view model are shown again, so the
            // values the user entered are kept in the view model.
            var wndCreator = new RetranslationCreateOrEditView {ViewModel = viewModel};

            // Only a cancelled confirmation question sets this flag to false, which makes the loop
            // show the window again. Every other path through the callback sets it to true.
            var isCreationEnded = true;

            do
            {
                DialogHelper.ShowWindow(wndCreator, viewModel, async (dialogResult) =>
                {
                    // A closed or cancelled window (null or false result) ends creation without
                    // sending a request.
                    if (!dialogResult.HasValue || !dialogResult.Value)
                    {
                        isCreationEnded = true;
                        IsBusy          = false;

                        return;
                    }

                    // GetEditedRetranslation can return null; creation then ends without a
                    // request.
                    var retranslation = viewModel.GetEditedRetranslation();

                    if (retranslation == null)
                    {
                        isCreationEnded = true;
                        IsBusy          = false;

                        return;
                    }

                    var licensedTerminalsCount = allLicensedTerminals.TerminalPreviews.Length;
                    var assingedTerminalsCount = retranslation.AssignedTerminals.Count;

                    // The question appears when the licensed count reaches NumberToWarn, when it
                    // is zero, or when assigned divided by licensed reaches RatioToWarn. The zero
                    // test comes before the division, and || stops at the first true clause, so
                    // the division never runs with a zero divisor. Example: 8 assigned of 20
                    // licensed gives 0.4, which is compared with RatioToWarn.
                    if ((licensedTerminalsCount >= TerminalsAndUnitsInvolvingOperationsConstants.NumberToWarn) || (licensedTerminalsCount == 0) || ((double)assingedTerminalsCount / (double)licensedTerminalsCount >= TerminalsAndUnitsInvolvingOperationsConstants.RatioToWarn))
                    {
                        // The assigned count is appended to the resource text. OK sends the
                        // request; any other answer sets the flag to false so the window is
                        // offered again.
                        DialogHelper.ShowQuestion(ManagerResources.TerminalsOrUnitsInvolvingOperations_QuestionNewObjects + assingedTerminalsCount, async (isOk) =>
                        {
                            if (!isOk.HasValue || !isOk.Value)
                            {
                                isCreationEnded = false;
                                IsBusy          = false;

                                return;
                            }

                            // The flag is set to true only after the creation request has
                            // completed.
                            await CreateRetranslationAsync(retranslation);
                            isCreationEnded = true;
                        }, MessageButtons.OKCancel, null);
                    }
                    else
                    {
                        await CreateRetranslationAsync(retranslation);
                        isCreationEnded = true;
                    }
                });
            }
            while (isCreationEnded == false);

            // Clears busy once the loop ends; the cancel paths inside the callbacks also clear it.
            IsBusy = false;
        }

        /// <summary>
        /// Builds a creation request from the edited view model. A null response, a false Result or
        /// a missing Id returns without changing the list, and this method shows no message in that
        /// case.
        /// </summary>
        private async Task CreateRetranslationAsync(RetranslationViewModel retranslation)
        {
            if (retranslation == null) return;

            var request = new RetranslationCreationRequest(retranslation.Name, retranslation.Description, retranslation.ProtocolTypeGuid, retranslation.ChannelTypeGuid, retranslation.ProtocolConfiguration, retranslation.ChannelConfiguration, retranslation.AssignedTerminals, retranslation.RetranslationTerminalIds);

            var response = await (RetranslationsModel.Instance?.CreateRetranslation(request));

            if (response == null) return;
            if (!response.Result) return;

            if (!response.Id.HasValue) return;

            // The locally built view model is rebuilt with the id returned by the server, then
            // added and selected.
            var createdRetranslation = new RetranslationViewModel(response.Id.Value, retranslation.IsStarted, retranslation.HasError, retranslation.ErrorColorType, retranslation.Name, retranslation.Description, retranslation.ChannelConfiguration, retranslation.ChannelTypeGuid, retranslation.ProtocolConfiguration, retranslation.ProtocolTypeGuid, retranslation.AssignedTerminals, retranslation.RetranslationTerminalIds, retranslation.RetranslatedMessagesCount, retranslation.EnqueuedMessagesCount);

            // The rebuilt item is appended to the end of the list and selected. The selection
            // setter already re-evaluates the commands before the explicit call below.
            Retranslations?.Add(createdRetranslation);

            SelectedRetranslation = createdRetranslation;

            RaiseAllCommandsCanExecuteChanged();
        }

        /// <summary>
        /// Before opening the dialog, edit loads four things in this order: the server copy for the
        /// selected Id, the licensed terminals, the assigned terminal ids and the custom serial
        /// ids. The error state, error color and message counters passed to the dialog come from
        /// the list item, not from the server.
        /// </summary>
        private async void EditCommand_OnExecute()
        {
            // The selection is captured once, so the awaits below keep working on this item even
            // if the user selects another one meanwhile.
            var retranslationToEdit = SelectedRetranslation;

            if (retranslationToEdit == null) return;

            IsBusy = true;

            var retranslation = await (RetranslationsModel.Instance?.GetRetranslation(retranslationToEdit.Id));

            if (retranslation == null)
            {
                IsBusy = false;

                return;
            }

            var allLicensedTerminals = await (TerminalsModel.Instance?.GetLicensedTerminalPreviews());

            if (allLicensedTerminals?.TerminalPreviews == null)
            {
                IsBusy = false;

                return;
            }

            // Channel and protocol configurations are turned into objects according to their type
            // guids before they go to the dialog model.
            var channelConfiguration = RetranslationViewModel.DeserializeChannelConfiguration(retranslation.ChannelConfiguration, retranslation.ChannelTypeGuid);
            var protocolConfiguration = RetranslationViewModel.DeserializeProtocolConfiguration(retranslation.ProtocolConfiguration, retranslation.ProtocolTypeGuid);

            // Both lookups use DomainId from the fetched copy. A null response passes null through
            // ?. into the dialog model.
            var originallyAssingedTerminalIds = await (RetranslationsModel.Instance?.GetRetranslationAssignedTerminalIds(retranslation.DomainId));
            var retranslationCustomSerialIds = await (RetranslationsModel.Instance?.GetRetranslationCustomSerialIds(retranslation.DomainId));

            var viewModel = new RetranslationCreateOrEditViewModel(retranslation, 
                                                                retranslationToEdit.HasError,
                                                                retranslationToEdit.ErrorColorType,
                                                                retranslation.ChannelTypeGuid,
                                                                retranslation.ProtocolTypeGuid,
                                                                channelConfiguration, 
                                                                protocolConfiguration, 
                                                                originallyAssingedTerminalIds?.Ids,
                                                                allLicensedTerminals.TerminalPreviews, 
                                                                retranslationCustomSerialIds?.RetranslationTerminalIds, 
                                                                retranslationToEdit.RetranslatedMessagesCount,
                                                                retranslationToEdit.EnqueuedMessagesCount
                                                                );
            var wndCreator = new RetranslationCreateOrEditView {ViewModel = viewModel};

            // Works like the creation loop: only a cancelled confirmation sets the flag to false
            // and shows the window again.
            var isEditingEnded = true;

            do
            {
                DialogHelper.ShowWindow(wndCreator, viewModel, async (dialogResult) =>
                {
                    // As in creation, a null or false dialog result both count as cancel here.
                    if (!dialogResult.HasValue || !dialogResult.Value)
                    {
                        isEditingEnded = true;
                        IsBusy          = false;

                        return;
                    }

                    var editedRetranslation = viewModel.GetEditedRetranslation();

                    if (editedRetranslation == null)
                    {
                        isEditingEnded = true;
                        IsBusy         = false;
                        return;
                    }

                    // Computes which terminals are removed and which are added. Example: original
                    // {1,2,3} and edited {2,3,4} give toRemove {1} and toAdd {4}. A missing
                    // original list counts as empty, so every edited id is then an addition.
                    var editAssignedTerminalsIds = new HashSet<int>(editedRetranslation.AssignedTerminals);
                    var originallyAssingedTerminalsIdsToRemove = new HashSet<int>(originallyAssingedTerminalIds?.Ids ?? new List<int>(0));
                    originallyAssingedTerminalsIdsToRemove.ExceptWith(editAssignedTerminalsIds);
                    var originallyAssingedTerminalsIdsToAdd = new HashSet<int>(editAssignedTerminalsIds);
                    originallyAssingedTerminalsIdsToAdd.ExceptWith(originallyAssingedTerminalIds?.Ids ?? new List<int>(0));

                    var licensedTerminalsCount = allLicensedTerminals.TerminalPreviews.Length;

                    // Here the ratio uses the changed terminals (added plus removed) rather than
                    // the assigned ones. Example: 2 changes among 20 licensed gives 0.1. The zero
                    // test again comes before the division.
                    if ((licensedTerminalsCount >= TerminalsAndUnitsInvolvingOperationsConstants.NumberToWarn) || (licensedTerminalsCount == 0) || ((double)(originallyAssingedTerminalsIdsToRemove.Count + originallyAssingedTerminalsIdsToAdd.Count) / (double)licensedTerminalsCount >= TerminalsAndUnitsInvolvingOperationsConstants.RatioToWarn))
                    {
                        // The question shows the added count and the removed count on two separate
                        // lines.
                        DialogHelper.ShowQuestion($"{ManagerResources.TerminalsOrUnitsInvolvingOperations_QuestionNewObjects}{originallyAssingedTerminalsIdsToAdd.Count}{Environment.NewLine}{ManagerResources.TerminalsOrUnitsInvolvingOperations_QuestionRemovedObjects}{originallyAssingedTerminalsIdsToRemove.Count}", async (isOk) =>
                        {
                            if (!isOk.HasValue || !isOk.Value)
                            {
                                isEditingEnded = false;
                                IsBusy          = false;

                                return;
                            }

                            // Unlike in creation, the flag is set to true before the update is
                            // awaited.
                            isEditingEnded = true;
                            await UpdateRetranslationAsync(editedRetranslation);
                        }, MessageButtons.OKCancel, null);
                    }
                    else
                    {
                        isEditingEnded = true;
                        await UpdateRetranslationAsync(editedRetranslation);
                    }
                });
            }
            while (isEditingEnded == false);

            IsBusy = false;
        }

        /// <summary>
        /// Sends the edited values under the retranslation Id. On a null response or a false Result
        /// nothing changes locally. On success it removes whatever item is selected at that moment
        /// and appends the edited view model, which becomes the selection, so the edited item moves
        /// to the end of the list.
        /// </summary>
        private async Task UpdateRetranslationAsync(RetranslationViewModel retranslation)
        {
            if (retranslation == null) return;

            var request = new RetranslationUpdateRequest(retranslation.Id, retranslation.Name, retranslation.Description, retranslation.ProtocolTypeGuid, retranslation.ChannelTypeGuid, retranslation.ProtocolConfiguration, retranslation.ChannelConfiguration, retranslation.AssignedTerminals, retranslation.RetranslationTerminalIds);

            var response = await (RetranslationsModel.Instance?.UpdateRetranslation(request));

            if (response == null) return;
            if (!response.Result) return;

            Retranslations?.Remove(SelectedRetranslation);
            Retranslations?.Add(retranslation);

            SelectedRetranslation = retranslation;

            RaiseAllCommandsCanExecuteChanged();
        }

        /// <summary>
        /// Deletion runs inside the confirmation callback. Anything but an explicit yes, including
        /// a closed dialog, cancels. The item captured before the question is the one removed,
        /// even if the selection changes while the question is open.
        /// </summary>
        private void DeleteCommand_OnExecute()
        {
            var retranslationToDelete = SelectedRetranslation;

            if (retranslationToDelete == null) return;

            DialogHelper.ShowQuestion(Resources.DeleteConfirmationText, async (isOk) =>
            {
                if (!isOk.HasValue || !isOk.Value) return;

                // Busy is set only after the user confirms, so the open question does not disable
                // the commands.
                IsBusy = true;

                var id = retranslationToDelete.Id;

                var response = await (RetranslationsModel.Instance?.DeleteRetranslation(id));

                if (response == null || !response.Result)
                {
                    IsBusy = false;

                    return;
                }

                // The item is removed only after the server reports success; a failure leaves the
                // list unchanged.
                Retranslations.Remove(retranslationToDelete);

                RaiseAllCommandsCanExecuteChanged();

                IsBusy = false;
            }, MessageButtons.OKCancel, Resources.DeleteConfirmationTitle);
        }

        /// <summary>
        /// Sends a start request for the captured item. On success it replaces the item with a copy
        /// marked started, with the error cleared and the color set to Unknown. The copy is
        /// appended at the end of the list and the selection is not reassigned.
        /// </summary>
        private async void StartCommand_OnExecute()
        {
            var retranslationToStart = SelectedRetranslation;

            if (retranslationToStart == null) return;

            IsBusy = true;

            var id = retranslationToStart.Id;

            var response = await (RetranslationsModel.Instance?.StartRetranslation(id));

            if (response == null || !response.Result)
            {
                IsBusy = false;

                return;
            }

            // Name, configurations, terminals and counters are copied from the old item; only the
            // started flag and the error fields are reset.
            var retranslation = new RetranslationViewModel(id, true, false, ErrorColorType.Unknown, retranslationToStart.Name, retranslationToStart.Description, retranslationToStart.ChannelConfiguration, retranslationToStart.ChannelTypeGuid, retranslationToStart.ProtocolConfiguration, retranslationToStart.ProtocolTypeGuid, retranslationToStart.AssignedTerminals, retranslationToStart.RetranslationTerminalIds, retranslationToStart.RetranslatedMessagesCount, retranslationToStart.EnqueuedMessagesCount);

            Retranslations?.Remove(retranslationToStart);
            Retranslations?.Add(retranslation);

            IsBusy = false;

            RaiseAllCommandsCanExecuteChanged();
        }

        /// <summary>
        /// Works like start, but the replacement copy is marked stopped. It also has its error
        /// cleared, its color set to Unknown and is appended at the end of the list.
        /// </summary>
        private async void StopCommand_OnExecute()
        {
            var retranslationToStop = SelectedRetranslation;

            if (retranslationToStop == null) return;

            IsBusy = true;

            var id = retranslationToStop.Id;

            var response = await (RetranslationsModel.Instance?.StopRetranslation(id));

            if (response == null || !response.Result)
            {
                IsBusy = false;

                return;
            }

            var retranslation = new RetranslationViewModel(id, false, false, ErrorColorType.Unknown, retranslationToStop.Name, retranslationToStop.Description, retranslationToStop.ChannelConfiguration, retranslationToStop.ChannelTypeGuid, retranslationToStop.ProtocolConfiguration, retranslationToStop.ProtocolTypeGuid, retranslationToStop.AssignedTerminals, retranslationToStop.RetranslationTerminalIds, retranslationToStop.RetranslatedMessagesCount, retranslationToStop.EnqueuedMessagesCount);

            Retranslations?.Remove(retranslationToStop);
            Retranslations?.Add(retranslation);

            IsBusy = false;

            RaiseAllCommandsCanExecuteChanged();
        }

        /// <summary>
        /// Refresh runs in three phases. First it collects error colors from started retranslators.
        /// Then it requests the statuses again and sums message counters across all retranslators.
        /// Finally it builds one view model per preview, fetching each one's assigned terminal ids
        /// with a separate awaited call.
        /// </summary>
        private async void RefreshCommand_OnExecute()
        {
            IsBusy = true;

            // Maps a retranslation id to its merged error color. An id is present only if a
            // started retranslator reported that retranslation as started and in the Error state.
            var retranslationsErrorColors = new Dictionary<int, ErrorColorType>();

            IReadOnlyCollection<RetranslationPreviewDto> retranslationPreviews;

            try
            {
                var retranslations = await (RetranslationsModel.Instance?.GetAllRetranslations());

                // A null response or null previews ends the refresh and keeps the current list and
                // selection.
                if (retranslations?.RetranslationPreviews == null)
                {
                    IsBusy = false;

                    return;
                }

                retranslationPreviews = retranslations.RetranslationPreviews;

                var retranslatorsStatuses = await (RetranslationsModel.Instance?.GetAllRetranslatorsStatuses());

                if (retranslatorsStatuses?.Statuses == null)
                {
                    IsBusy = false;

                    return;
                }

                foreach (var retranslatorsStatus in retranslatorsStatuses.Statuses)
                {
                    if (retranslatorsStatus.RetranslationStatuses == null) continue;
                    // IsStarted is compared with true, so a retranslator whose state is null or
                    // false is skipped when collecting colors.
                    if (retranslatorsStatus.IsStarted != true) continue;

                    foreach (var retranslationStatus in retranslatorsStatus.RetranslationStatuses)
                    {
                        if ((retranslationStatus == null) || !retranslationStatus.IsStarted || retranslationStatus.State != RetranslationState.Error) continue;

                        ErrorColorType errorColorType;

                        // Picks the color: a description without the first resource string gives
                        // Red. With it, the result is Black if the description also contains the
                        // second string, otherwise Yellow. A null description gives Red.
                        if (retranslationStatus.Description?.Contains(StringTable.StringLookup.GetResourceString(31370)) ?? false)
                        {
                            errorColorType = (retranslationStatus.Description?.Contains(StringTable.StringLookup.GetResourceString(31440)) ?? false)
                                ? ErrorColorType.Black
                                : ErrorColorType.Yellow;
                        }
                        else
                        {
                            errorColorType = ErrorColorType.Red;
                        }

                        // When several retranslators report the same retranslation in error, the
                        // color with the larger underlying byte value is kept, so the merged color
                        // does not depend on the order of the reports.
                        if (retranslationsErrorColors.TryGetValue(retranslationStatus.RetranslationId, out var existingErrorColorType))
                        {
                            errorColorType = (ErrorColorType)Math.Max((byte)existingErrorColorType, (byte)errorColorType);
                        }

                        retranslationsErrorColors[retranslationStatus.RetranslationId] = errorColorType;
                    }
                }
            }
            catch (Exception exception)
            {
                // An exception in the color phase is logged and ends the refresh with the old list
                // kept.
                LogManager.ExceptionLog?.ErrorException(StringTable.StringLookup.GetResourceString(127462), exception);

                IsBusy = false;

                return;
            }

            // Maps a retranslation id to counters summed over every retranslator, whether started
            // or not, and is sized by the preview count.
            var retranslationsStatuses = new Dictionary<int, RetranslationStatusProperties>(retranslationPreviews?.Count ?? 0);

            try
            {
                // The statuses are requested a second time here instead of reusing the first
                // response; any exception in this block is logged and ends the refresh.
                var retranslatorsStatuses = await (RetranslationsModel.Instance?.GetAllRetranslatorsStatuses());

                if (retranslatorsStatuses.Statuses != null)
                {
                    foreach (var retranslatorsStatus in retranslatorsStatuses.Statuses)
                    {
                        if (retranslatorsStatus?.RetranslationStatuses == null) continue;

                        foreach (var retranslationStatus in retranslatorsStatus.RetranslationStatuses)
                        {
                            if (retranslationStatus == null) continue;

                            // Example: id 5 reported with 10 retranslated by one retranslator and
                            // 7 by another ends with 17. Enqueued counts are added the same way.
                            if (retranslationsStatuses.TryGetValue(retranslationStatus.RetranslationId, out var statusProperties) && statusProperties != null)
                            {
                                statusProperties.EnqueuedMessagesCount     += retranslationStatus.EnqueuedMessagesCount;
                                statusProperties.RetranslatedMessagesCount += retranslationStatus.RetranslatedMessagesCount;
                            }
                            else
                            {
                                retranslationsStatuses[retranslationStatus.RetranslationId] = new RetranslationStatusProperties
                                {
                                    RetranslatedMessagesCount = retranslationStatus.RetranslatedMessagesCount,
                                    EnqueuedMessagesCount     = retranslationStatus.EnqueuedMessagesCount
                                };
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                LogManager.ExceptionLog?.ErrorException(StringTable.StringLookup.GetResourceString(127462), exception);

                IsBusy = false;

                return;
            }

            var retranslationViewModels = new List<RetranslationViewModel>(retranslationPreviews.Count);

            RetranslationViewModel selectedRetranslationViewModel = null;
            // The selection is restored by Id because the rebuilt items are new objects. If the
            // selected id is no longer among the previews, the selection becomes null.
            var selectedId = SelectedRetranslation?.Id;
            foreach (var retranslation in retranslationPreviews)
            {
                if (retranslation == null) continue;

                // A missing entry leaves the status null and the color at its default value. The
                // counters then fall back to 0, and HasError comes from whether the key is
                // present, not from the color value.
                retranslationsStatuses.TryGetValue(retranslation.DomainId, out var status);
                retranslationsErrorColors.TryGetValue(retranslation.DomainId, out var retranslationErrorColorType);

                // One awaited request per preview, so refresh time grows with the number of
                // retranslations.
                var assignedTerminalsIds = await (RetranslationsModel.Instance?.GetRetranslationAssignedTerminalIds(retranslation.DomainId));

                var retranslationViewModel = new RetranslationViewModel(retranslation, retranslationsErrorColors.ContainsKey(retranslation.DomainId), retranslationErrorColorType, assignedTerminalsIds?.Ids, status?.RetranslatedMessagesCount ?? 0, status?.EnqueuedMessagesCount ?? 0);

                retranslationViewModels.Add(retranslationViewModel);

                if (!selectedId.HasValue || selectedId.Value != retranslation.DomainId) continue;

                selectedRetranslationViewModel = retranslationViewModel;
            }

            // Replaces the whole collection through the private setter, which notifies bindings
            // and re-evaluates the commands before the selection is set.
            Retranslations = new ObservableCollection<RetranslationViewModel>(retranslationViewModels);

            SelectedRetranslation = selectedRetranslationViewModel;

            IsBusy = false;
        }

        /// <summary>
        /// Makes each of the six commands query its predicate again. It is called from every setter
        /// that affects availability and after each list change.
        /// </summary>
        private void RaiseAllCommandsCanExecuteChanged()
        {
            AddCommand?.RaiseCanExecuteChanged();
            EditCommand?.RaiseCanExecuteChanged();
            DeleteCommand?.RaiseCanExecuteChanged();
            StartCommand?.RaiseCanExecuteChanged();
            StopCommand?.RaiseCanExecuteChanged();
            RefreshCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Mutable counters, so the second refresh phase can add to an existing entry in place;
        /// ulong holds the summed totals.
        /// </summary>
        private class RetranslationStatusProperties
        {
            public ulong RetranslatedMessagesCount  { get; set; }
            public ulong EnqueuedMessagesCount      { get; set; }
        }

        /// <summary>
        /// Each predicate combines the matching Can* property with the busy check, so a running
        /// operation disables every command.
        /// </summary>
        private bool AddCommand_CanExecute()
        {
            return CanAdd && !IsBusy;
        }

        private bool EditCommand_CanExecute()
        {
            return CanEdit && !IsBusy;
        }

        private bool DeleteCommand_CanExecute()
        {
            return CanDelete && !IsBusy;
        }

        private bool StartCommand_CanExecute()
        {
            return CanStart && !IsBusy;
        }

        private bool StopCommand_CanExecute()
        {
            return CanStop && !IsBusy;
        }

        private bool RefreshCommand_CanExecute()
        {
            return CanRefresh && !IsBusy;
        }
    }
}
