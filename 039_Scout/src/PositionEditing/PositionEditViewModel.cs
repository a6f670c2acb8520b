/*
 * A modal dialog model for adding or editing a position: it holds the position's name and
 * description, a scope assignment sub-model, and a set of custom data tabs supplied by registered
 * edit providers. The constructor picks the providers and starts the scope model, whose load
 * callback refreshes the buttons on the UI thread. Tab views are loaded lazily through
 * LoadViewAsync and cached per custom data type. OK stays disabled until the name is set, nothing
 * is loading, and every loaded tab is valid. After Completed fires, the caller reads the results
 * through GetPosition, GetScopesAssignment and GetCustomData.
 */
using System;
using System.Windows;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Scopes;
using Scout.Infrastructure.Client.Async;
using Scout.Plugins.Core.Client.DomainObjectCustomData;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.DomainObjectCustomData.View;
using System.Linq;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Positions;
using System.ComponentModel;
using System.Threading.Tasks;
using Scout.Infrastructure.Client.View;
using System.Collections.Generic;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.CoreDomainObjects;
using Scout.Plugins.Core.DomainObjectCustomData;
using ScopeAssignmentViews;

namespace PositionEditing
{
    internal sealed class PositionEditViewModel : ViewModelBase, IDialog
    {
        /// <summary>
        /// Assigned once in the constructor through the property setter, so a change notification
        /// is raised; confirming and GetScopesAssignment both check it for null.
        /// </summary>
        private ScopeAssignmentViewModel accessViewModel;
        /// <summary>
        /// True when no position was passed in; it chooses the dialog title and limits the tabs to
        /// providers available at creation time.
        /// </summary>
        private readonly bool isNew;
        /// <summary>
        /// Cache of tab views keyed by custom data type, filled only by LoadViewAsync; a stored
        /// null entry counts as not cached and is loaded again.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<System.Guid, ViewInfo> views;
        /// <summary>
        /// Providers chosen once in the constructor; GetCustomData only returns data for types that
        /// are both here and in the views cache.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<System.Guid, IEditCustomDataViewProvider> viewProviders;
        private readonly PositionDto position;
        /// <summary>
        /// Stops the OK path from raising Completed more than once.
        /// </summary>
        private bool isConfirmed;
        /// <summary>
        /// Number of LoadViewAsync calls still awaiting data; busy is cleared only when it drops
        /// back to zero.
        /// </summary>
        private int pendingLoads;
        private readonly DelegateCommand okCommand;
        private readonly DelegateCommand cancelCommand;
        private readonly DialogHeaderSettings headerSettings;
        private readonly DialogFooterSettings footerSettings;

        public event EventHandler<DialogResultEventArgs> Completed;

        public DialogHeaderSettings HeaderSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.headerSettings;
            }
        }
        public DialogFooterSettings FooterSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.footerSettings;
            }
        }

        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.position.Description;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.position.Description = value;
                // Only raises a change notification; the description has no effect on whether OK
                // is enabled.
                base.RaisePropertyChanged(StringTable.StringLookup.GetResourceString(6088));
            }
        }

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.position.Name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.position.Name = value;
                base.RaisePropertyChanged(StringTable.StringLookup.GetResourceString(6114));
                // CanConfirm depends on the name, so the OK button is told to query it again after
                // every edit.
                this.okCommand.RaiseCanExecuteChanged();
            }
        }

        public ScopeAssignmentViewModel AccessViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.accessViewModel;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.accessViewModel = value;
                base.RaisePropertyChanged(StringTable.StringLookup.GetResourceString(6440));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsPositionNotSaved()
        {
            // Zero and negative ids both count as not yet stored.
            return this.position.PositionId <= 0L;
        }
    
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PositionEditViewModel(PositionRole role, int ownerId, ScopeDto[] existingScopes, ScopeDto[] assignedScopes, PositionDto position = null)
        {
            // The OK command is built before the footer buttons that use it, and the position is
            // set before LoadViewProviders, which reads both it and isNew.
            this.isNew = (position == null);
            // True when the role is ordered before VetoedPublisher in its enum; the flag is only
            // handed to the scope assignment model.
            bool vetoed_only = role < PositionRole.VetoedPublisher;
            this.okCommand = new DelegateCommand(this.Confirm, this.CanConfirm);
            this.cancelCommand = new DelegateCommand(this.Cancel);
            // When editing, the caller's DTO object itself is kept, so the Name and Description
            // setters write straight into it; a new one gets only the owner id.
            this.position = (position ?? new PositionDto
            {
                OwnerId = ownerId
            });
            this.headerSettings = new DialogHeaderSettings(this.isNew ? Resources.ScopesViewModel_AddPositionTitle : Resources.ScopesViewModel_EditPositionTitle);
            this.footerSettings = new DialogFooterSettings(this.CreateDialogButtons());
            this.views = new Dictionary<Guid, ViewInfo>();
            this.viewProviders = new Dictionary<Guid, IEditCustomDataViewProvider>();
            // The providers dictionary must already exist here; two providers that report the same
            // custom data type make Dictionary.Add throw and the constructor fail.
            this.LoadViewProviders();
            ScopeDto[] loadedExistingScopes = existingScopes ?? new ScopeDto[0];
            if (this.IsPositionNotSaved())
            {
                // An unsaved position has no scope assignments yet, so any scopes passed in are
                // ignored.
                assignedScopes = new ScopeDto[0];
            }
            this.AccessViewModel = new ScopeAssignmentViewModel(loadedExistingScopes, assignedScopes, vetoed_only, this.OnAccessViewModelLoaded);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DialogButton[] CreateDialogButtons()
        {
            return new DialogButton[]
            {
                DialogButton.CreateOkButton(this.okCommand, false),
                DialogButton.CreateCancelButton(this.cancelCommand, false)
            };
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Cancel()
        {
            EventHandler<DialogResultEventArgs> completed = this.Completed;
            if (completed != null)
            {
                // Unlike Confirm there is no guard, so each cancel raises Completed with false.
                completed(this, new DialogResultEventArgs(false));
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanConfirm()
        {
            if (!string.IsNullOrEmpty(this.Name) && !base.IsBusy && this.accessViewModel != null)
            {
                // All is true for an empty cache, so with no tab loaded only the name, busy and
                // scope checks count; tabs with no view or no view model are treated as valid.
                return this.views.All((KeyValuePair<Guid, ViewInfo> val) => val.Value == null || val.Value.ViewModel == null || val.Value.ViewModel.IsValid);
            }
            return false;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Confirm()
        {
            if (this.isConfirmed)
            {
                return;
            }
            this.isConfirmed = true;
            EventHandler<DialogResultEventArgs> completed = this.Completed;
            if (completed != null)
            {
                completed(this, new DialogResultEventArgs(true));
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PositionScopesAssignment GetScopesAssignment()
        {
            ScopeAssignmentViewModel assignmentViewModel = this.accessViewModel;
            if (assignmentViewModel == null)
            {
                return null;
            }
            return assignmentViewModel.GetResult();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PositionDto GetPosition()
        {
            return this.position;
        }

        /// <summary>
        /// Validation text per bound property: only the looked-up name column is checked, and a
        /// null, empty or whitespace-only name gives the empty-field message.
        /// </summary>
        public override string this[string columnName]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (columnName == StringTable.StringLookup.GetResourceString(6114) && (string.IsNullOrEmpty(this.Name) || string.IsNullOrWhiteSpace(this.Name)))
                {
                    return Resources.Validation_EmptyField;
                }
                return string.Empty;
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Tuple<Guid, string>[] GetEditProviderTitles()
        {
            // Yields one pair of custom data type and tab title per provider, in dictionary order,
            // skipping null entries.
            Dictionary<Guid, IEditCustomDataViewProvider> providers = this.viewProviders;
            if (providers == null)
            {
                return new Tuple<Guid, string>[0];
            }
            List<Tuple<Guid, string>> list = new List<Tuple<Guid, string>>(providers.Count);
            foreach (KeyValuePair<Guid, IEditCustomDataViewProvider> current in providers)
            {
                if (current.Value != null)
                {
                    list.Add(new Tuple<Guid, string>(current.Key, current.Value.GetTitle()));
                }
            }
            return list.ToArray();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCustomDataViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the one looked-up property re-evaluates OK; other changes in a tab
            // are ignored here.
            if (e.PropertyName == StringTable.StringLookup.GetResourceString(6508))
            {
                this.okCommand.RaiseCanExecuteChanged();
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadViewProviders()
        {
            if (this.position != null)
            {
                // A provider that is not available at creation time is shown only when editing an
                // existing position.
                foreach (IEditCustomDataViewProvider current in CustomDataViewController.Instance.GetEditViewProvidersByDomainObjectType(CoreDomainObject.Position))
                {
                    if (current != null && (current.IsCreationTimeAvailable || !this.isNew))
                    {
                        Guid customDataType = current.GetCustomDataType();
                        this.viewProviders.Add(customDataType, current);
                    }
                }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<FrameworkElement> LoadViewAsync(Guid customDataType)
        {
            IEditCustomDataViewProvider viewProvider;
            // Types with no registered provider get no view.
            if (!this.viewProviders.TryGetValue(customDataType, out viewProvider) || viewProvider == null)
            {
                return null;
            }
            ViewInfo viewInfo;
            // A cached, non-null view is returned without touching the busy state.
            if (this.views.TryGetValue(customDataType, out viewInfo) && viewInfo != null)
            {
                return (viewInfo == null) ? null : viewInfo.View;
            }
            try
            {
                // IsBusy makes CanConfirm false, so OK is disabled while tab data loads, and the
                // finally block clears it once no load is pending, even when loading throws.
                this.pendingLoads++;
                base.IsBusy = true;
                CustomDataResponse customDataResponse = await this.LoadCustomDataAsync(viewProvider);
                ViewInfo loadedViewInfo;
                // Another call for the same type may have finished while this one awaited; its
                // cached view wins and the freshly loaded data is dropped, so one type never gets
                // two views or two subscriptions.
                if (this.views.TryGetValue(customDataType, out loadedViewInfo) && loadedViewInfo != null)
                {
                    return loadedViewInfo.View;
                }
                viewInfo = viewProvider.GetViewToEdit(customDataResponse);
                // The key is the provider's own type, which is the same value it was registered
                // under in LoadViewProviders.
                this.views[viewProvider.GetCustomDataType()] = viewInfo;
                if (viewInfo != null && viewInfo.ViewModel != null)
                {
                    // Lets validity changes inside a tab re-enable or disable OK through
                    // OnCustomDataViewModelPropertyChanged.
                    viewInfo.ViewModel.PropertyChanged += this.OnCustomDataViewModelPropertyChanged;
                }
            }
            finally
            {
                this.pendingLoads--;
                // With two tabs loading at once the count goes 0 to 1 to 2; the first to finish
                // leaves 1 and busy stays set, and the second brings it to 0 and clears busy.
                base.IsBusy = this.pendingLoads > 0;
            }
            return (viewInfo == null) ? null : viewInfo.View;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<CustomDataResponse> LoadCustomDataAsync(IShowCustomDataViewProvider viewProvider)
        {
            // Asks for this type's data on the position's current id.
            CustomDataResponse customDataResponse = await CustomDataModel.Instance.GetCustomData(new CustomDataRequest
            {
                CustomDataType = viewProvider.GetCustomDataType(),
                DomainObjectType = CoreDomainObject.Position,
                DomainObjectId = this.position.PositionId
            });
            CustomDataResponse result;
            if (customDataResponse != null)
            {
                // A position with no stored data of this type gets a response built from the
                // provider's defaults, so the tab opens with initial values instead of an error.
                if (customDataResponse.ErrorCode.HasValue && customDataResponse.ErrorCode.Value == CustomDataErrorCode.NotFound)
                {
                    result = new CustomDataResponse
                    {
                        CustomData = new CustomData
                        {
                            CustomDataType = viewProvider.GetCustomDataType(),
                            DomainObjectId = this.position.PositionId,
                            DomainObjectType = CoreDomainObject.Position,
                            Data = viewProvider.GetDefaultCustomData()
                        }
                    };
                }
                else
                {
                    // Any other error code is passed through unchanged to the provider's
                    // GetViewToEdit.
                    result = customDataResponse;
                }
            }
            else
            {
                result = null;
            }
            return result;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CustomData[] GetCustomData()
        {
            Dictionary<Guid, IEditCustomDataViewProvider> providers = this.viewProviders;
            if (providers == null)
            {
                return new CustomData[0];
            }
            // Only tabs the user actually opened are collected; types never loaded contribute
            // nothing.
            List<CustomData> list = new List<CustomData>(this.views.Count);
            foreach (KeyValuePair<Guid, ViewInfo> current in this.views)
            {
                try
                {
                    IEditCustomDataViewProvider editCustomDataViewProvider;
                    if (providers.TryGetValue(current.Key, out editCustomDataViewProvider) && editCustomDataViewProvider != null)
                    {
                        // The provider turns its own tab's view model back into data; a null
                        // result means nothing to save for that type.
                        ICustomData customData = editCustomDataViewProvider.GetCustomData(current.Value.ViewModel);
                        if (customData != null)
                        {
                            CustomData item = new CustomData
                            {
                                CustomDataType = editCustomDataViewProvider.GetCustomDataType(),
                                DomainObjectType = CoreDomainObject.Position,
                                DomainObjectId = this.position.PositionId,
                                Data = customData
                            };
                            list.Add(item);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure for one tab is logged and only that tab is left out; the others
                    // are still returned.
                    LogManager.ExceptionLog.Error(ex);
                }
            }
            return list.ToArray();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAccessViewModelLoaded()
        {
            // The scope model may signal completion off the UI thread, so the command refresh is
            // posted to the UI thread.
            new Action(this.RefreshCommandStates).BeginInvokeInUiThread();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshCommandStates()
        {
            // Clears busy and re-queries both commands, so OK can become enabled now that the
            // scope model is ready.
            base.IsBusy = false;
            this.okCommand.RaiseCanExecuteChanged();
            this.cancelCommand.RaiseCanExecuteChanged();
        }
    }
}
