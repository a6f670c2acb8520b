/*
 * Backs the add/edit dialog for a geozone group by editing a cloned copy of the given group, so
 * the caller's instance stays unchanged. After Completed reports true, the caller reads the result
 * through CloneGroup and BuildScopesAssignment. The constructor chooses the title, builds the OK
 * and Cancel buttons, and creates the access-rights sub-model. IsBusy stays true until that
 * sub-model's callback clears it on the UI thread and refreshes both commands. OK is enabled only
 * when Name is non-empty, the access model exists and the dialog is not busy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;

using Scout.Plugins.Core.Client.GeoZones;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Client.Manager.Scopes.Rights;
using Scout.Plugins.Core.Scopes;

using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;

namespace GeofenceDialogs
{
    internal sealed class GeofenceGroupDialogViewModel : ViewModelBase, IDialog 
    {
        #region Private Members     

        /// <summary>
        /// Set by OnOkButton so that a repeated OK, such as a double click, raises Completed only
        /// once.
        /// </summary>
        private bool _isCompleted = false;
        private ScopeAccessRightAssignmentViewModel _accessViewModel;
        private readonly GeoZoneGroupViewModel _geoGroup;
        private readonly bool _isNewGeoZoneGroup;
        private DelegateCommand _okCommand;
        private DelegateCommand _cancelCommand;
        private List<CheckOnlySharedScopeViewModel> _sharingScopes;

        #endregion

        public GeofenceGroupDialogViewModel(
            Func<ScopeDto[]> getAllScopes,
            int[] scopesWithGivenAccessRight,
            GeoZoneGroupViewModel geoGroup,
            int? geoGroupOwnerCompanyId,
            int parentCompanyId,
            bool isNewGeoZoneGroup)
        {
            _isNewGeoZoneGroup = isNewGeoZoneGroup;
            // The dialog works on a wrapper around a clone of the group, so Name and Description
            // edits touch only this copy. This wrapper passes true, while CloneGroup passes false.
            _geoGroup = new GeoZoneGroupViewModel(geoGroup.GetGroup().Clone(), true);

            // Stays busy until the access model's callback (set up below) clears the flag, so OK
            // is disabled in the meantime.
            this.IsBusy = true;

            _okCommand = new DelegateCommand(OnOkButton, () => !String.IsNullOrEmpty(this.Name) && this.AccessViewModel != null && !IsBusy);
            // Cancel has no completion flag and reports false through Completed.
            _cancelCommand = new DelegateCommand(() => Completed?.Invoke(this, new DialogResultEventArgs(false)));

            string title = _isNewGeoZoneGroup ? Resources.GeogroupViewModel_AddGeogroupTitle : Resources.GeogroupViewModel_EditGeogroupTitle;

            DialogButton[] buttons = new[]
            {
                DialogButton.CreateOkButton(this.GetOkCommand(), false),
                DialogButton.CreateCancelButton(this.GetCancelCommand(), false),
            };

            this.HeaderSettings = new DialogHeaderSettings(title);
            this.FooterSettings = new DialogFooterSettings(buttons);

            // A new group is assigned to the parent company.
            if (_isNewGeoZoneGroup)
                _geoGroup.CompanyId = parentCompanyId;

            // A null delegate and a null result both become an empty array, so the access model
            // never receives null scopes.
            var scopes = getAllScopes != null ? getAllScopes() ?? new ScopeDto[0] : new ScopeDto[0];

            int[] scopesWithRightToSomething;

            // For a new group, the incoming scopesWithGivenAccessRight is replaced. With parent 10
            // and owner 20 it becomes [10, 20]; with no owner it becomes [10]. No scope is listed
            // as having a right to something. The editing branch ignores geoGroupOwnerCompanyId.
            if (_isNewGeoZoneGroup)
            {
                var scopesWithRight = new List<int>() { parentCompanyId };
                if (geoGroupOwnerCompanyId != null)
                    scopesWithRight.Add(geoGroupOwnerCompanyId.Value);

                scopesWithGivenAccessRight = scopesWithRight.ToArray();
                scopesWithRightToSomething = new int[0];
            }
            else
            {
                scopesWithGivenAccessRight = scopesWithGivenAccessRight ?? new int[0];
                // ToArray creates a separate array, so the two arguments passed below are distinct
                // instances with equal contents.
                scopesWithRightToSomething = scopesWithGivenAccessRight.ToArray();
            }

            // The completion callback is marshalled to the UI thread. It clears IsBusy and raises
            // CanExecuteChanged on both commands, so the buttons re-evaluate their enabled state.
            this.AccessViewModel = new ScopeAccessRightAssignmentViewModel(scopes, scopesWithGivenAccessRight, scopesWithRightToSomething, () => ThreadExtensions.BeginInvokeInUiThread(() => { this.IsBusy = false; GetCancelCommand().RaiseCanExecuteChanged(); GetOkCommand().RaiseCanExecuteChanged(); }), selectAllNotificationIsEnabled: true, selectAllNotificationMessageText: Resources.EditGeofenceGroupViewModel_SelectAllNotificationText);
        }       

        public DelegateCommand GetOkCommand()
        {
            return _okCommand;
        }

        public DelegateCommand GetCancelCommand()
        {
            return _cancelCommand;
        }

        public String Name
        {
            get
            {
                return _geoGroup.Name;
            }
            set
            {
                _geoGroup.Name = value;
                this.RaisePropertyChanged("Name");
                // OK's CanExecute depends on Name, so every change re-queries it.
                GetOkCommand().RaiseCanExecuteChanged();
            }
        }

        public String Description
        {
            get
            {
                return _geoGroup.Description;
            }
            set
            {
                _geoGroup.Description = value;
                this.RaisePropertyChanged("Description");
            }
        }

        public List<CheckOnlySharedScopeViewModel> SharingScopes
        {
            get
            {
                return _sharingScopes;
            }
            set
            {
                if (_sharingScopes == value)
                    return;
                _sharingScopes = value;
                this.RaisePropertyChanged(nameof(SharingScopes));
            }
        }

        public ScopeAccessRightAssignmentViewModel AccessViewModel
        {
            get
            {
                return _accessViewModel;
            }
            private set
            {
                _accessViewModel = value;
                this.RaisePropertyChanged("AccessViewModel");
            }
        }

        public ObjectScopesAssignment BuildScopesAssignment()
        {
            // A null GroupId is passed as 0. The result is null when no access model exists.
            return this.AccessViewModel?.GetScopesAssignment(this._geoGroup?.GroupId ?? 0);
        }

        public GeoZoneGroupViewModel CloneGroup()
        {   
            // Each call wraps a fresh clone, so the caller gets an instance independent of the
            // dialog's working copy.
            return new GeoZoneGroupViewModel(this._geoGroup.GetGroup().Clone(), false);
        }

        #region Event Handlers

        private void OnOkButton()
        {
            if (_isCompleted)
                return;
            _isCompleted = true;
            Completed?.Invoke(this, new DialogResultEventArgs(true));
        }

        #endregion

        #region IDataErrorInfo

        /// <summary>
        /// Only Name is validated. An empty string signals no error for every property.
        /// </summary>
        public override string this[string propertyName]
        {
            get
            {
                if (propertyName == "Name" && String.IsNullOrEmpty(this.Name))
                    return Resources.Validation_EmptyField;
                return string.Empty;
            }
        }        

        #endregion

        #region IDialog

        public event EventHandler<DialogResultEventArgs> Completed;

        public DialogHeaderSettings HeaderSettings { get; }

        public DialogFooterSettings FooterSettings { get; }

        #endregion
    }

}
