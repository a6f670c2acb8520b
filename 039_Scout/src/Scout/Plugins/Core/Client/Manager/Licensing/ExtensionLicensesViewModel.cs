/*
 * View model for a scope tab that lists the extension license previews of the host's current scope
 * and lets the user open a license's info dialog or its binding wizard. The host pushes the scope
 * through SetCurrentScope and the connection state through OnConnectionChanged. Refresh marks the
 * tab busy, and LoadLicensesAsync fetches previews from LicenseService only for portal companies,
 * rebuilds the collection, recomputes the unit and employee flags and restores the selection by
 * LicenseId. Edit and Share mark the tab busy, get the full license through RetrieveLicense, and
 * clear busy only when their dialog or wizard closes and a reload's callback runs. Each change of
 * busy state, connection or selection re-raises the commands' CanExecute.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using AsyncHelpers;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Wizards;
using Scout.Licensing.Infrastructure;
using Scout.Plugins.Core.Client.Manager.Licensing.ExtensionLicense;
using Scout.Plugins.Core.Client.Manager.Licensing.ExtensionLicense.BindingWizard;
using Scout.Plugins.Core.Client.Manager.Licensing.Models;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Client.Manager.Scopes.Features;
using Scout.Plugins.Core.ObjectOperations;

namespace Scout.Plugins.Core.Client.Manager.Licensing
{
    /// <summary>
    /// Implements the scope tab interfaces so the host can set the scope and connection and can
    /// observe busy transitions through BusyChanged.
    /// </summary>
    public class ExtensionLicensesViewModel
        : ViewModelBase,
          IScopeTabViewModel,
          IScopeTabUsesConnection,
          IScopeTabCanBeBusy
    {
        /// <summary>
        /// Supplies every scope DTO; it is invoked when the binding wizard opens and passed
        /// uninvoked to the license info view model.
        /// </summary>
        private readonly Func<Core.Scopes.ScopeDto[]> getScopes;

        /// <summary>
        /// Written only by SetCurrentScope; each method copies it into a local so one check or
        /// operation works on a single snapshot.
        /// </summary>
        private IScopeInfo currentScope;

        public DelegateCommand EditCommand { get; private set; }
        public DelegateCommand ShareCommand { get; private set; }

        public ExtensionLicensesViewModel(Func<Core.Scopes.ScopeDto[]> getScopes)
        {
            // Assigned to the field rather than the BusyState property because the setter calls
            // RaiseCanExecuteChanged, and the commands do not exist yet at this point.
            this.busyState = new ScopeTabBusyState(false, Resources.UnitsModule_UnitsBusyIndicatorLoading);
            this.getScopes = getScopes;

            this.EditCommand = new DelegateCommand(this.Edit, this.CanEdit);
            this.ShareCommand = new DelegateCommand(this.Share, this.CanShare);
            this.Licenses = new ObservableCollection<ExtensionLicensePreviewViewModel>();

#pragma warning disable 618
            this.RefreshCommand = new DelegateCommand(this.Refresh, this.CanRefresh);
#pragma warning restore 618
        }

        private bool isConnected;

        public bool IsConnected
        {
            get => this.isConnected;
            set
            {
                // Raises on every assignment, even an unchanged value, and re-evaluates all
                // commands because CanEdit and CanShare both depend on the connection.
                this.isConnected = value;
                this.RaisePropertyChanged("IsConnected");
                this.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Editing needs an idle, connected tab, a selection and a non-position scope whose RoleId
        /// is present and at least 2; a RoleId of 1 or null disables it.
        /// </summary>
        private bool CanEdit()
        {
            IScopeInfo scopeInfo = this.currentScope;
            return
                !this.IsBusy &&
                this.IsConnected &&
                this.SelectedLicense != null &&
                scopeInfo != null &&
                !scopeInfo.IsPosition &&
                scopeInfo.RoleId is { } roleId &&
                roleId >= 2;
        }

        /// <summary>
        /// Same rule as CanEdit, plus neither the license status nor the binding status of the
        /// selection may be Disabled.
        /// </summary>
        private bool CanShare()
        {
            IScopeInfo scopeInfo = this.currentScope;

            return
                !this.IsBusy &&
                this.IsConnected &&
                this.SelectedLicense != null &&
                this.SelectedLicense.LicenseStatus.StatusId != LicensingStatusId.Disabled &&
                this.SelectedLicense.BindingStatus.StatusId != LicensingStatusId.Disabled &&
                scopeInfo != null &&
                !scopeInfo.IsPosition &&
                scopeInfo.RoleId is { } roleId &&
                roleId >= 2;
        }

        private ObservableCollection<ExtensionLicensePreviewViewModel> licenses;

        /// <summary>
        /// Loads replace the whole collection instead of mutating it, so this setter's notification
        /// is what rebinds the list.
        /// </summary>
        public ObservableCollection<ExtensionLicensePreviewViewModel> Licenses
        {
            get => this.licenses;
            set
            {
                this.licenses = value;
                this.RaisePropertyChanged("Licenses");
            }
        }

        private bool canUnitsBeLicensed;

        /// <summary>
        /// Recomputed on each fetched load: true when any non-null preview licenses units.
        /// </summary>
        public bool CanUnitsBeLicensed
        {
            get => this.canUnitsBeLicensed;
            private set
            {
                this.canUnitsBeLicensed = value;
                this.RaisePropertyChanged("CanUnitsBeLicensed");
            }
        }

        private bool canEmployeesBeLicensed;

        public bool CanEmployeesBeLicensed
        {
            get => this.canEmployeesBeLicensed;
            private set
            {
                this.canEmployeesBeLicensed = value;
                this.RaisePropertyChanged("CanEmployeesBeLicensed");
            }
        }

        private ExtensionLicensePreviewViewModel selectedLicense;

        /// <summary>
        /// Only Edit and Share depend on the selection, so Refresh is not re-evaluated here.
        /// </summary>
        public ExtensionLicensePreviewViewModel SelectedLicense
        {
            get => this.selectedLicense;
            set
            {
                this.selectedLicense = value;
                this.RaisePropertyChanged("SelectedLicense");
                this.EditCommand.RaiseCanExecuteChanged();
                this.ShareCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Both values are read from the current busy state; their change notifications come from
        /// the BusyState setter.
        /// </summary>
        public string BusyTitle => this.busyState.BusyTitle;
        public override bool IsBusy => this.busyState.IsBusy;

        private ScopeTabBusyState busyState;

        /// <summary>
        /// Every busy transition goes through this setter with a new state object, which notifies
        /// the three bound properties, re-evaluates the commands and informs the host through
        /// BusyChanged.
        /// </summary>
        public ScopeTabBusyState BusyState
        {
            get => this.busyState;
            private set
            {
                this.busyState = value;

                this.RaisePropertyChanged("BusyState");
                this.RaisePropertyChanged("IsBusy");
                this.RaisePropertyChanged("BusyTitle");

                this.RaiseCanExecuteChanged();
                this.OnBusyChanged(value);
            }
        }

        private void OnBusyChanged(ScopeTabBusyState state)
        {
            this.BusyChanged?.Invoke(this, state);
        }

        ScopeTabBusyState IScopeTabCanBeBusy.BusyState => this.BusyState;
        public event EventHandler<ScopeTabBusyState> BusyChanged;

        public DelegateCommand RefreshCommand { get; private set; }

        private bool CanRefresh()
        {
            return !this.IsBusy;
        }

        /// <summary>
        /// Re-checks CanRefresh because the method is public and can be called without the command.
        /// </summary>
        public void Refresh()
        {
            if (this.CanRefresh())
                this.LoadAsync(sync: true);
        }

        /// <summary>
        /// With sync true the tab goes busy and a fetching load runs, with
        /// ProcessLicensesTaskResult clearing busy. With sync false nothing is fetched: the forward
        /// flag is false, so the callback is just posted to the UI thread and busy is cleared
        /// afterwards.
        /// </summary>
        private void LoadAsync(bool sync, Action callback = null)
        {
            if (!sync)
            {
                this.LoadLicensesAsync(
                    false,
                    delegate
                    {
                        callback?.Invoke();

                        this.BusyState = new ScopeTabBusyState(false, null);
                        this.RaiseCanExecuteChanged();
                    });
            }
            else
            {
                this.BusyState = new ScopeTabBusyState(true, Resources.UnitsModule_UnitsBusyIndicatorLoading);
                // Only exceptions thrown while starting the request land here; failures inside the
                // continuation are not caught by this block.
                try
                {
                    this.LoadLicensesAsync(true, this.ProcessLicensesTaskResult);
                }
                catch (Exception exception)
                {
                    this.BusyState = new ScopeTabBusyState(false, null);
                    ExceptionPolicy.Instance.HandleException(exception);
                }
            }
        }

        private void LoadLicensesAsync(bool forward, Action loadedCallback)
        {
            var scope = this.currentScope;
            // Without forwarding or without a scope, the current list and flags stay as they are
            // and only the callback runs.
            if (!forward || scope is null)
            {
                ThreadExtensions.BeginInvokeInUiThread(
                    delegate
                    {
                        loadedCallback?.Invoke();
                        this.RaisePropertyChanged("SelectedLicense");
                    });

                return;
            }

            // A scope that is not a portal company gets an empty list. The CanUnitsBeLicensed and
            // CanEmployeesBeLicensed values are left as they were.
            if (!scope.IsPortalCompany)
            {
                ThreadExtensions.BeginInvokeInUiThread(
                    delegate
                    {
                        this.Licenses = new ObservableCollection<ExtensionLicensePreviewViewModel>();
                        loadedCallback?.Invoke();
                        this.RaisePropertyChanged("SelectedLicense");
                    });

                return;
            }

            // ContinueWithUi runs the delegate on the UI thread, so collection and property
            // updates happen there.
            LicenseService.GetInstance()
                          .GetCompanyExtensionLicensePreviews((ObjectIdRequest)scope.Id)
                          .ContinueWithUi(
                                      delegate(ExtensionLicensePreviewViewModel[] licenses)
                                      {
                                          // The id is taken before the collection is replaced,
                                          // because the old preview object will not be part of the
                                          // new list.
                                          var oldSelectionId = this.SelectedLicense?.LicenseId;
                                          if (licenses != null)
                                          {
                                              this.Licenses =
                                                  new ObservableCollection
                                                      <ExtensionLicensePreviewViewModel>(licenses);

                                              // Null previews are skipped, and the loop stops once
                                              // both flags are set; for units-only, null,
                                              // employees-only, both flags become true at the
                                              // third entry.
                                              bool hasUnits = false, hasEmployees = false;
                                              foreach (var license in licenses)
                                              {
                                                  if (license is null)
                                                      continue;

                                                  hasEmployees |= license.IsLicensingEmployees;
                                                  hasUnits |= license.IsLicensingUnits;

                                                  if (hasEmployees && hasUnits)
                                                      break;
                                              }

                                              this.CanEmployeesBeLicensed = hasEmployees;
                                              this.CanUnitsBeLicensed = hasUnits;
                                          }
                                          else
                                          {
                                              this.Licenses = new ObservableCollection<ExtensionLicensePreviewViewModel>();
                                              this.CanUnitsBeLicensed = false;
                                              this.CanEmployeesBeLicensed = false;
                                          }

                                          ExtensionLicensePreviewViewModel selection = null;
                                          if (this.Licenses.Count > 0)
                                          {
                                              // The selection is matched by LicenseId, so if the
                                              // old id was 7 and the new list holds id 7, that new
                                              // instance is selected; with no previous selection
                                              // or no match, the selection is cleared.
                                              selection = !oldSelectionId.HasValue
                                                  ? null
                                                  : this.Licenses.FirstOrDefault(
                                                      u => u.LicenseId == oldSelectionId.Value);
                                          }

                                          this.SelectedLicense = selection;

                                          loadedCallback?.Invoke();
                                          // Raised again after the callback so bindings re-read
                                          // the selection after changes the callback makes, such
                                          // as Share's count updates.
                                          this.RaisePropertyChanged("SelectedLicense");

                                          this.RaiseCanExecuteChanged();
                                      });
        }

        /// <summary>
        /// Null or position scopes return before busy is set; otherwise busy lasts until the wizard
        /// closes and the reload callback clears it.
        /// </summary>
        private void Share()
        {
            IScopeInfo localCurrentScope = this.currentScope;

            if (localCurrentScope is null || localCurrentScope.IsPosition)
                return;

            this.BusyState = new ScopeTabBusyState(true, Resources.UnitsModule_UnitsBusyIndicatorLoading);

            // RetrieveLicense calls back at once when the license is cached on the preview,
            // otherwise after the service call on the UI thread.
            this.RetrieveLicense(
                this.SelectedLicense,
                delegate(LicenseViewModel license)
                {
                    var editor = new ExtensionLicenseBindingConfigurationEditor();
                    // The out context is captured by the closure and read only after the wizard
                    // reports completion.
                    var view = editor.GetEditView(
                        license.BindingConfiguration,
                        license.Configuration,
                        license.BindingId,
                        license.LicenseType,
                        license.BindingVersion,
                        localCurrentScope.Id,
                        this.getScopes(),
                        out ExtensionWizardContext context);

                    Wizard.Show(
                        view,
                        editor.GetTitle(),
                        delegate(bool? isDone)
                        {
                            this.LoadAsync(
                                false,
                                delegate
                                {
                                    // isDone is nullable, so both false and null skip applying the
                                    // wizard's binding configuration.
                                    if (isDone == true && context != null)
                                    {
                                        license.BindingConfiguration = context.BindingConfiguration;
                                        if (context.BindingConfiguration != null)
                                        {
                                            // A null set is replaced by a new ReadOnlySet before
                                            // Count is taken, so a missing Units or Employees set
                                            // never dereferences null.
                                            this.SelectedLicense.UnitCount =
                                                (context.BindingConfiguration.Units ??
                                                 new Scout.Infrastructure.ReadOnlySet<int>()).Count;
                                            this.SelectedLicense.EmployeeCount =
                                                (context.BindingConfiguration.Employees ??
                                                 new Scout.Infrastructure.ReadOnlySet<int>()).Count;
                                        }
                                    }
                                });
                        },
                        true);
                });
        }

        /// <summary>
        /// Does nothing without a callback and passes null for a null preview. A cached License is
        /// passed straight through; otherwise it is fetched by BindingId, stored on the preview and
        /// then passed on.
        /// </summary>
        private void RetrieveLicense(ExtensionLicensePreviewViewModel preview, Action<LicenseViewModel> loaded)
        {
            if (loaded is null)
                return;

            if (preview is null)
            {
                loaded(null);

                return;
            }

            var license = preview.License;
            if (license is null)
            {
                LicenseService.GetInstance().GetLicense((ObjectGuidRequest)preview.BindingId).ContinueWithUi(
                    delegate(LicenseViewModel result)
                    {
                        // Caching on the preview lets later Edit or Share calls skip the service
                        // request.
                        preview.License = result;
                        loaded(result);
                    });

                return;
            }

            loaded(license);
        }

        private void Edit()
        {
            this.ShowLicenseInfo();
        }

        /// <summary>
        /// Busy stays set from here until the info dialog closes and OnDialogClosed's reload clears
        /// it.
        /// </summary>
        private void ShowLicenseInfo()
        {
            if (this.SelectedLicense is null)
                return;

            IScopeInfo localCurrentScope = this.currentScope;
            if (this.SelectedLicense is null)
                return;

            this.BusyState = new ScopeTabBusyState(true, Resources.UnitsModule_UnitsBusyIndicatorLoading);

            this.RetrieveLicense(
                this.SelectedLicense,
                delegate(LicenseViewModel license)
                {
                    var view = new ExtensionLicenseInfoView();
                    // Receives the getScopes delegate itself rather than a snapshot of the scopes.
                    var viewModel = new ExtensionLicenseInfoViewModel(
                        this.SelectedLicense.BindingId,
                        this.SelectedLicense,
                        license,
                        this.getScopes);

                    // A scope is preselected only when the current scope exists and is not a
                    // position.
                    if (localCurrentScope != null && !localCurrentScope.IsPosition)
                        viewModel.SelectedScopeId = localCurrentScope.Id;

                    view.Model = viewModel;

                    // The view model is refreshed before the window is shown.
                    viewModel.Refresh();

                    DialogHelper.ShowWindow(
                        view,
                        viewModel,
                        this.OnDialogClosed);
                });
        }

        /// <summary>
        /// The dialog result is ignored: closing in any way runs the non-fetching reload, whose
        /// completion clears busy.
        /// </summary>
        private void OnDialogClosed(bool? result)
        {
            this.LoadAsync(false, delegate { });
        }

        /// <inheritdoc />
        void IScopeTabViewModel.SetCurrentScope(IScopeInfo scopeInfo)
        {
            // Storing the scope neither reloads nor re-evaluates the commands; that happens on the
            // next load or state change.
            this.currentScope = scopeInfo;
        }

        /// <inheritdoc />
        void IScopeTabUsesConnection.OnConnectionChanged(bool isConnected)
        {
            // Goes through the IsConnected setter so bindings and command states update.
            this.IsConnected = isConnected;
        }

        /// <summary>
        /// Completion callback of sync loads, run on the UI thread once the list is in place.
        /// </summary>
        private void ProcessLicensesTaskResult()
        {
            // Restore view.
            this.BusyState = new ScopeTabBusyState(false, null);
            this.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Re-evaluates all three commands together, since their conditions share the busy and
        /// connection state.
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            this.EditCommand.RaiseCanExecuteChanged();
            this.RefreshCommand.RaiseCanExecuteChanged();
            this.ShareCommand.RaiseCanExecuteChanged();
        }
    }
}
