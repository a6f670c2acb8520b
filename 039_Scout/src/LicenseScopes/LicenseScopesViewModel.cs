/*
 * Backs a list of terminal licenses, where the user edits license bindings, views license details
 * and maps licenses to scopes. Reloading fetches license previews from the license service, keeps
 * the selection by license id, and fills each row's scope text in a batch. Scope names,
 * per-binding scope ids and full licenses are cached, so repeated actions reuse earlier responses.
 * Each action sets the busy flag, chains callbacks through the scope list and any needed server
 * request, and then opens a wizard or dialog. The dialogs clear the busy flag through
 * RefreshState(false), which runs its callback on the UI thread without reloading anything.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AsyncHelpers;
using ScopeMapsDialogs;
using Scout.CoreLicenses.Infrastructure;
using Scout.Infrastructure;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.Devices;
using Scout.Licensing.Infrastructure;
using Scout.Plugins.Core.Client.Manager.Licensing;
using Scout.Plugins.Core.Client.Manager.Licensing.BasicLicense;
using Scout.Plugins.Core.Client.Manager.Licensing.BasicLicense.BindingWizard;
using Scout.Plugins.Core.Client.Manager.Licensing.LicenseScopeMaps;
using Scout.Plugins.Core.Client.Manager.Licensing.Models;
using Scout.Plugins.Core.Client.Manager.Licensing.TerminalsLicense.BindingWizard;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Units;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Scopes;
using TerminalsWizards;

namespace LicenseScopes
{
    /// <summary>
    /// View model for the license scopes screen; every asynchronous result is applied through
    /// UI-thread continuations, so its state is only touched on that thread.
    /// </summary>
    internal class LicenseScopesViewModel : ViewModelBase
    {
        public LicenseScopesViewModel()
        {
            Licenses = new ObservableCollection<TerminalLicensePreviewViewModel>();
            // The commands are created before the admin flag and the scope cache are set, which
            // works because their CanExecute checks read only the selection.
            RefreshCommand = new DelegateCommand(ReloadLicenses, () => true);
            EditCommand = new DelegateCommand(EditCommand_Executed, EditCommand_CanExecute);
            ShareCommand = new DelegateCommand(ShareCommand_Executed, ShareCommand_CanExecute);
            MapScopesCommand = new DelegateCommand(MapScopesCommand_Executed, MapScopesCommand_CanExecute);

            var ss = ScoutServerConnection.Instance.CurrentSession;
            // With no current session the user is treated as a non-admin, which hides the
            // change-scopes button.
            m_isAdmin = ss?.IsAdmin() ?? false;
            m_bindingIdToScopes = new ConcurrentDictionary<Guid, int[]>();

            ChangeScopesButtonVisibility = m_isAdmin ? Visibility.Visible : Visibility.Collapsed;
        }


        /// <summary>
        /// Read once in the constructor and never updated, so a change of session needs a new view
        /// model.
        /// </summary>
        private readonly bool m_isAdmin;
        public bool IsAdmin => m_isAdmin;


        /// <summary>
        /// Cache of the scopes from ScopesModel; once set, GetAvailableScopes reuses it and does
        /// not request it again.
        /// </summary>
        private ScopeDto[] m_availableScopes;
        /// <summary>
        /// Lookup by ScopeId for MakeScopeNames; it is built before m_availableScopes is assigned,
        /// so a non-null m_availableScopes means this lookup exists.
        /// </summary>
        private ConcurrentDictionary<int, ScopeDto> m_availableScopeById;


        /// <summary>
        /// Assigned scope ids per binding id, filled by RefreshScopes, GetScopes and a successful
        /// scope assignment; GetScopes answers from it without a server call.
        /// </summary>
        private ConcurrentDictionary<Guid, int[]> m_bindingIdToScopes;


        private ObservableCollection<TerminalLicensePreviewViewModel> licenses;
        public ObservableCollection<TerminalLicensePreviewViewModel> Licenses
        {
            get => licenses;
            set
            {
                licenses = value;
                RaisePropertyChanged(nameof(Licenses));
            }
        }

        private TerminalLicensePreviewViewModel selectedLicense;
        public TerminalLicensePreviewViewModel SelectedLicense
        {
            get => selectedLicense;
            set
            {
                selectedLicense = value;
                RaisePropertyChanged(nameof(SelectedLicense));
                // The Edit, Share and MapScopes commands depend on the selection, so their
                // CanExecute is raised on every change.
                UpdateCommandsCanExecute();
            }
        }

        #region Visibility

        private Visibility changeScopesButtonVisibility;
        public Visibility ChangeScopesButtonVisibility
        {
            get => changeScopesButtonVisibility;
            set
            {
                changeScopesButtonVisibility = value;
                RaisePropertyChanged(nameof(ChangeScopesButtonVisibility));
            }
        }

        #endregion

        private string busyTitle;
        public string BusyTitle
        {
            get => busyTitle;
            set
            {
                busyTitle = value;
                RaisePropertyChanged(nameof(BusyTitle));
            }
        }


        #region Commands

        private DelegateCommand refreshCommand;
        public DelegateCommand RefreshCommand
        {
            get => refreshCommand;
            set
            {
                refreshCommand = value;
                RaisePropertyChanged(nameof(RefreshCommand));
            }
        }

        private DelegateCommand editCommand;
        public DelegateCommand EditCommand
        {
            get => editCommand;
            set
            {
                editCommand = value;
                RaisePropertyChanged(nameof(EditCommand));
            }
        }



        private DelegateCommand shareCommand;
        public DelegateCommand ShareCommand
        {
            get => shareCommand;
            set
            {
                shareCommand = value;
                RaisePropertyChanged(nameof(ShareCommand));
            }
        }


        private DelegateCommand mapScopesCommand;
        public DelegateCommand MapScopesCommand
        {
            get => mapScopesCommand;
            set
            {
                mapScopesCommand = value;
                RaisePropertyChanged(nameof(MapScopesCommand));
            }
        }

        #endregion


        #region Device Bindings


        public void ReloadLicenses()
        {
            RefreshState(true, null);
        }

        /// <summary>
        /// Only the showBusy branch fetches from the server, and it ignores callback; the other
        /// branch reloads nothing and only runs callback, clears busy and refreshes the commands,
        /// which is how the dialogs end their busy state.
        /// </summary>
        private void RefreshState(bool showBusy, Action callback = null)
        {
            if (showBusy)
            {
                IsBusy = true;
                BusyTitle = Resources.UnitsModule_UnitsBusyIndicatorLoading;
                try
                {
                    LoadData(true, () =>
                    {
                        IsBusy = false;
                        UpdateCommandsCanExecute();
                    });
                }
                catch (Exception exception)
                {
                    // Clears the busy indicator if starting LoadData throws, since the completion
                    // callback would then never run.
                    IsBusy = false;
                    ExceptionPolicy.Instance.HandleException(exception);
                }
            }
            else
            {
                LoadData(false, () =>
                {
                    if (callback != null) callback.Invoke();
                    IsBusy = false;
                    UpdateCommandsCanExecute();
                });
            }
        }

        /// <summary>
        /// Makes sure the scope cache exists before a full reload, so the scope names in the rows
        /// can be resolved.
        /// </summary>
        public void ReloadAfterScopes()
        {
            GetAvailableScopes(scopes => RefreshState(true, null));
        }

        /// <summary>
        /// With loadToServer false no request is made and only loadedCallback is queued on the UI
        /// thread.
        /// </summary>
        private void LoadData(bool loadToServer, Action loadedCallback)
        {
            if (loadToServer)
            {
                LicenseService.GetInstance().GetTerminalLicensePreviews().ContinueWithUi(licenses =>
                {
                    // The old selection id is read before Licenses is replaced, so the same
                    // license can be selected again in the new list.
                    var oldSelectionId = SelectedLicense?.LicenseId;
                    if (licenses != null)
                    {
                        // Starts the batch scope lookup; the AssignedCompanyText of each row is
                        // filled in later, when that request completes.
                        RefreshScopes(licenses);
                        Licenses = new ObservableCollection<TerminalLicensePreviewViewModel>(licenses);
                    }
                    else
                    {
                        Licenses = new ObservableCollection<TerminalLicensePreviewViewModel>();
                    }

                    TerminalLicensePreviewViewModel previewViewModel = null;
                    if (Licenses.Count > 0)
                    {
                        // Matching is by LicenseId; if the old license is gone, or nothing was
                        // selected, the selection becomes null and the selection-based commands
                        // are disabled.
                        previewViewModel = oldSelectionId != null
                            ? Licenses.FirstOrDefault(u => u.LicenseId == oldSelectionId)
                            : null;
                    }

                    SelectedLicense = previewViewModel;
                    if (loadedCallback != null) loadedCallback.Invoke();
                    UpdateCommandsCanExecute();
                });
            }
            else
            {
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    if (loadedCallback != null) loadedCallback.Invoke();
                });
            }
        }


        private void EditCommand_Executed()
        {
            ShowSelectedLicenseInfo();
        }

        private bool EditCommand_CanExecute()
        {
            return SelectedLicense != null;
        }

        /// <summary>
        /// Calls back with the full license of a preview: without a callback it does nothing, for a
        /// null preview it passes null, and otherwise it uses the cached License or loads it by
        /// binding id.
        /// </summary>
        private void GetLicense(TerminalLicensePreviewViewModel preview, Action<LicenseViewModel> callback)
        {
            if (callback == null) return;
            if (preview == null)
            {
                callback(null);
                return;
            }

            var license = preview.License;
            if (license == null)
            {
                var localId = preview.BindingId;
                LicenseService.GetInstance().GetLicense((ObjectGuidRequest)localId)
                    .ContinueWithUi(loadedLicense =>
                    {
                        // Stores the loaded license on the preview, so a later Edit or Share on
                        // the same row needs no request.
                        preview.License = loadedLicense;
                        callback(loadedLicense);
                    });
            }
            else
            {
                callback(license);
            }
        }

        private void OpenLicenseEditor(LicenseViewModel license, ScopeDto[] scopes)
        {
            // Terminals and basic licenses each open their own binding wizard, and other types
            // only clear the busy state.
            if (license.LicenseType == CoreLicenseTypeId.TerminalsLicense)
            {
                var series = new TerminalsBindingEditor();
                // The context out variable is assigned by CreateWorkflow before Wizard.Show runs,
                // and the close handler captures it to read the edited binding configuration.
                Wizard.Show(series.CreateWorkflow(license.BindingConfiguration, license.Configuration, license.BindingId, license.LicenseType, license.BindingVersion, 0, scopes, out var context), series.GetTitle(), isDone =>
                {
                    RefreshState(false, () =>
                    {
                        // Only a finished wizard copies its configuration back; TerminalCount is
                        // set on the row selected when the wizard closes, and a null terminal list
                        // counts as 0.
                        if (isDone == true && context != null)
                        {
                            license.BindingConfiguration = context.BindingConfiguration;
                            if (context.BindingConfiguration != null)
                                SelectedLicense.TerminalCount = (context.BindingConfiguration.Terminals ?? new DeviceId[0]).Length;
                        }
                    });
                }, true);
            }
            else if (license.LicenseType == CoreLicenseTypeId.BasicLicense)
            {
                var editor = new BasicBindingConfigurationEditor();
                Wizard.Show(editor.GetEditView(license.BindingConfiguration, license.Configuration, license.BindingId, license.LicenseType, license.BindingVersion, 0, scopes, out var context), editor.GetTitle(), isDone =>
                {
                    RefreshState(false, () =>
                    {
                        if (isDone == true && context != null)
                        {
                            license.BindingConfiguration = context.BindingConfiguration;
                            if (context.BindingConfiguration != null)
                                SelectedLicense.TerminalCount = (context.BindingConfiguration.Terminals ?? new DeviceId[0]).Length;
                        }
                    });
                }, true);
            }
            else
            {
                RefreshState(false);
            }
        }

        #endregion

        /// <summary>
        /// Sets busy, then loads the scopes and the selected license and opens the binding editor;
        /// the editor's close handler clears the busy flag.
        /// </summary>
        private void ShareCommand_Executed()
        {
            IsBusy = true;
            BusyTitle = Resources.UnitsModule_UnitsBusyIndicatorLoading;
            GetAvailableScopes(scopes => { GetLicense(SelectedLicense, license => { OpenLicenseEditor(license, scopes); }); });
        }

        private void MapScopesCommand_Executed()
        {
            // Copies the backing field so that the whole async chain and the dialog use the
            // license selected when the command ran, even if the selection changes meanwhile.
            var selectedLicense = this.selectedLicense;
            if (selectedLicense == null) return;

            IsBusy = true;
            BusyTitle = Resources.UnitsModule_UnitsBusyIndicatorLoading;
            GetAvailableScopes(scopes => { GetScopes(selectedLicense, oldSelectedScopes => { ShowScopeMapDialog(selectedLicense, scopes, oldSelectedScopes); }); });
        }

        /// <summary>
        /// Calls back with the ids assigned to the license's binding: an empty array for a null
        /// license, the cached array if there is one, or else a server lookup whose result is
        /// cached and also sets the row's scope text.
        /// </summary>
        private void GetScopes(TerminalLicensePreviewViewModel license, Action<int[]> callback)
        {
            if (license == null)
            {
                callback?.Invoke(new int[0]);
                return;
            }

            if (m_bindingIdToScopes.TryGetValue(license.BindingId, out var maps))
            {
                callback?.Invoke(maps);
            }
            else
            {
                LicenseService.GetInstance().GetAssignedScopes((ObjectGuidRequest)license.BindingId)
                    .ContinueWithUi(currentMaps =>
                    {
                        var assignedScopes = currentMaps?.AssignedScopes ?? new int[0];
                        m_bindingIdToScopes[license.BindingId] = assignedScopes;

                        license.AssignedCompanyText = MakeScopeNames(assignedScopes);
                        callback?.Invoke(assignedScopes);
                    });
            }
        }

        /// <summary>
        /// Fetches assigned scopes for all given bindings in one request and writes each row's text
        /// and cache entry; if the response or its Items is null, rows and cache stay as they were.
        /// </summary>
        private void RefreshScopes(TerminalLicensePreviewViewModel[] licenses)
        {
            if (licenses == null) return;
            var ids = licenses.Select(x => x.BindingId).ToArray();

            LicenseService.GetInstance().GetAssignedScopesForMany(new ObjectGuidsRequest(ids.ToArray())).ContinueWithUi(maps =>
            {
                if (maps?.Items == null)
                    return;

                // Indexes the response by binding id; if an id appears twice, its last item wins.
                var map1 = new Dictionary<Guid, AssignedScopesBindingItem>(maps.Items.Length);
                foreach (var item in maps.Items)
                {
                    map1[item.BindingId] = item;
                }

                foreach (var license in licenses)
                {
                    AssignedScopesBindingItem mapItem = null;
                    map1.TryGetValue(license.BindingId, out mapItem);
                    // A license missing from the response is cached with an empty array and gets
                    // empty text.
                    var assignedScopes = mapItem?.AssignedScopes ?? new int[0];

                    license.AssignedCompanyText = MakeScopeNames(assignedScopes);
                    m_bindingIdToScopes[license.BindingId] = assignedScopes;
                }
            });
        }

        /// <summary>
        /// Builds the summary from the first id found in the scope cache; the "more" count uses the
        /// full array length, so unknown ids still count. Example: ids [5, 7, 9], where 5 is
        /// unknown and 7 is "A", format the resource with "A" and 2.
        /// </summary>
        private string MakeScopeNames(int[] scopes)
        {
            if (scopes == null || scopes.Length == 0)
                return string.Empty;

            // Before the scope cache is loaded no name can be resolved, so the text stays empty
            // until a later refresh.
            if (m_availableScopes == null)
                return string.Empty;

            foreach (var scopeId in scopes)
            {
                if (!m_availableScopeById.TryGetValue(scopeId, out var firstScope))
                    continue;

                // A single known id shows just its name; an array with no known ids falls through
                // to an empty string.
                if (scopes.Length <= 1)
                    return firstScope?.Name;
                return string.Format(CompanyScopes.License_ManyCompanySelected, firstScope?.Name, scopes.Length - 1);
            }

            return string.Empty;
        }

        /// <summary>
        /// Rebuilds the assigned set after a dialog change: unassigned ids are removed, then
        /// assigned ids are added, then id 1 is dropped. Example: old [1, 2, 3], unassigned [3],
        /// assigned [4] gives {2, 4}, in HashSet order. A null dto returns the input unchanged.
        /// </summary>
        private int[] ApplyDiff(int[] scopes, GuidObjectScopesAssignment dto)
        {
            if (dto == null)
                return scopes;

            var set = scopes != null ? new HashSet<int>(scopes) : new HashSet<int>();
            if (dto.UnassignedScopeIds != null)
            {
                foreach (var toRemove in dto.UnassignedScopeIds)
                {
                    set.Remove(toRemove);
                }
            }

            if (dto.AssignedScopeIds != null)
            {
                foreach (var toAdd in dto.AssignedScopeIds)
                {
                    set.Add(toAdd);
                }
            }

            set.Remove(1);

            return set.ToArray();
        }

        /// <summary>
        /// Editing a binding is offered only when both the license and its binding are not
        /// Disabled.
        /// </summary>
        private bool ShareCommand_CanExecute()
        {
            return SelectedLicense != null &&
                   SelectedLicense.LicenseStatus.StatusId != LicensingStatusId.Disabled &&
                   SelectedLicense.BindingStatus.StatusId != LicensingStatusId.Disabled;
        }

        /// <summary>
        /// Same rule as ShareCommand_CanExecute, kept separate so the two commands can diverge.
        /// </summary>
        private bool MapScopesCommand_CanExecute()
        {
            return SelectedLicense != null &&
                   SelectedLicense.LicenseStatus.StatusId != LicensingStatusId.Disabled &&
                   SelectedLicense.BindingStatus.StatusId != LicensingStatusId.Disabled;
        }

        private void UpdateCommandsCanExecute()
        {
            RefreshCommand.RaiseCanExecuteChanged();
            EditCommand.RaiseCanExecuteChanged();
            ShareCommand.RaiseCanExecuteChanged();
            MapScopesCommand.RaiseCanExecuteChanged();
        }



        #region Logic

        /// <summary>
        /// Sets busy and loads the scopes and the full license before showing the info dialog; the
        /// dialog's close handler clears the busy flag.
        /// </summary>
        public void ShowSelectedLicenseInfo()
        {
            if (SelectedLicense == null)
                return;
            IsBusy = true;
            BusyTitle = Resources.UnitsModule_UnitsBusyIndicatorLoading;
            GetAvailableScopes(scopes => { GetLicense(SelectedLicense, license => { ShowTerminalInfo(license, scopes); }); });
        }

        /// <summary>
        /// Runs the callback at once when the cache is filled; otherwise it requests the scopes,
        /// treating a null response as no scopes, builds the id lookup and caches the array before
        /// calling back.
        /// </summary>
        public void GetAvailableScopes(Action<ScopeDto[]> callback)
        {
            var scopesCache = m_availableScopes;
            if (scopesCache != null)
            {
                callback?.Invoke(scopesCache);
            }
            else
            {
                ScopesModel.Instance.RequestGetAvailableScopes(response =>
                {
                    var scopes = response?.Scopes ?? new ScopeDto[0];

                    m_availableScopeById = new ConcurrentDictionary<int, ScopeDto>();
                    foreach (var scope in scopes)
                    {
                        m_availableScopeById[scope.ScopeId] = scope;
                    }

                    m_availableScopes = scopes;
                    callback?.Invoke(scopes);
                });
            }
        }

        #endregion

        /// <summary>
        /// Reads SelectedLicense again when it runs, rather than using the preview the action
        /// started with.
        /// </summary>
        private void ShowTerminalInfo(LicenseViewModel license, ScopeDto[] scopes)
        {
            var terminalLicenseInfoViewModel = new TerminalLicenseInfoViewModel(SelectedLicense.BindingId, SelectedLicense, license, scopes);
            var shareFormView = new TerminalLicenseInfoView
            {
                Model = terminalLicenseInfoViewModel
            };
            // Refresh is called before the window is shown, so the dialog opens with its data
            // already requested.
            terminalLicenseInfoViewModel.Refresh();
            DialogHelper.ShowWindow(shareFormView, terminalLicenseInfoViewModel, d => RefreshState(false));
        }

        private void ShowScopeMapDialog(TerminalLicensePreviewViewModel selectedLicense, ScopeDto[] scopes, int[] oldSelectedScopes)
        {
            // Clears busy before the interactive dialog, so the indicator does not cover it while
            // the user picks scopes.
            IsBusy = false;

            // The available scopes are passed as a function returning the array fetched earlier,
            // so the dialog does not request them again.
            var scopesViewModel = new ScopeMapsDialogViewModel(selectedLicense.BindingId, () => scopes, oldSelectedScopes);
            var view = new LicenseScopeMapsView {Model = scopesViewModel};
            DialogHelper.ShowWindow(view, scopesViewModel,
                dialogResult =>
                {
                    if (dialogResult != true)
                        return;

                    IsBusy = true;
                    // The completion result holds the assigned and unassigned ids compared with
                    // oldSelectedScopes, and ApplyDiff uses it below.
                    var scopesAssignment = scopesViewModel.ReturnCompletionResult();

                    LicenseService.GetInstance().AssignScopes(scopesAssignment).ContinueWithUi(isOk =>
                    {
                        if (!isOk)
                            return;

                        // After a successful assignment nothing is reloaded; the new ids are
                        // computed locally from the old ones and the diff, then cached and turned
                        // into the row's scope text.
                        RefreshState(false, () =>
                        {
                            var scopeIds = ApplyDiff(oldSelectedScopes, scopesAssignment);
                            m_bindingIdToScopes[selectedLicense.BindingId] = scopeIds;
                            selectedLicense.AssignedCompanyText = MakeScopeNames(scopeIds);
                        });
                    });
                });
        }
    }
}
