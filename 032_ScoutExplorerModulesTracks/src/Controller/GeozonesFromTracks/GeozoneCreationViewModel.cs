/*
 * Backs a dialog that gathers a geozone name, a corridor width and a target group, which is either
 * an existing group or a new one to create. The constructor keeps only the groups that allow
 * adding zones, selects the first, and picks the starting group mode from what is available. The
 * name, new-group-name and mode setters re-query the create command, whose can-execute is IsValid,
 * so OK is enabled only while every rule passes. OK and Cancel raise Completed with true or false,
 * and GetGroupViewModel returns the chosen or newly built group.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Media;

using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Commands;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Client.GeoZones;
using Scout.Explorer.Modules.Tracks.Properties;

namespace Scout.Explorer.Modules.Tracks.Controller.GeozonesFromTracks
{
    public class GeozoneCreationViewModel : ViewModelBase, IDialog
    {
        #region Fields

        private string _geozoneName;
        private int _corridorWidth;

        private readonly ObservableCollection<GeoZoneGroupViewModel> _groups;

        private GeoZoneGroupViewModel _selectedGroup;
        private string _newGroupName;
        private GroupOptions _groupOption;

        private readonly bool _hasGroups;
        private readonly bool _canCreateGroup;

        private readonly DelegateCommand _checkCreateNewGroupCommand;
        private readonly DelegateCommand _checkSelectExistedGroupCommand;
        private readonly DelegateCommand _createGeozoneCommand;

        private readonly DialogHeaderSettings _headerSettings;
        private readonly DialogFooterSettings _footerSettings;

        #endregion Fields

        #region Ctor

        public GeozoneCreationViewModel(GeoZonesCollectionViewModel collectionViewModel)
        {
            // The resource string is passed as the exception's parameter name.
            if (collectionViewModel == null) throw new ArgumentNullException(Resources.GeozoneCreationViewModel_CtorIlGeozoneColViewModel);

            _canCreateGroup = collectionViewModel.CanAddGroups;
            // A null Groups list counts as empty. Null groups and groups that refuse new zones are
            // dropped. The list is copied here, so later changes to the source collection are not
            // seen.
            _groups = new ObservableCollection<GeoZoneGroupViewModel>(collectionViewModel.Groups?.Where(group => group != null && group.CanAddZone) ?? Enumerable.Empty<GeoZoneGroupViewModel>());

            SelectedGroup = Groups.FirstOrDefault();
            // HasGroups is therefore true exactly when the filtered list is non-empty, and it is
            // fixed for the dialog's lifetime.
            _hasGroups = _selectedGroup != null;

            // The commands must exist before GroupOption is assigned below, because its setter
            // calls CreateGeozoneCommand.RaiseCanExecuteChanged and would dereference a null field
            // otherwise.
            _checkCreateNewGroupCommand = new DelegateCommand(HandleCheckCreateNewGroupCommand, HandleCheckCreateNewGroupCanExecute);
            _checkSelectExistedGroupCommand = new DelegateCommand(HandleCheckSelectExistedGroupCommand, HandleCheckSelectExistedGroupCanExecute);
            _createGeozoneCommand = new DelegateCommand(HandleCreateGeozoneCommand, HandleCreateGeozoneCanExecute);

            // For example, with no usable groups and CanAddGroups false the mode is Unknown, so
            // IsValid stays false and OK can never be enabled.
            if (HasGroups) GroupOption = GroupOptions.Select;
            else if (CanCreateGroup) GroupOption = GroupOptions.Create;
            else GroupOption = GroupOptions.Unknown;

            // The default is the minimum of 1. The setter does not clamp, so the 1 to 100 range is
            // left to whatever binds these limits.
            CorridorWidth = CorridorWidthMinValue;

            _headerSettings = new DialogHeaderSettings(Resources.Controller_CreateGeozoneCommand);
            // CreateFooter binds the OK button to the create command, so it must run after that
            // command is built.
            _footerSettings = CreateFooter();
        }

        #endregion Ctor

        #region Properties

        public string GeozoneName
        {
            get { return _geozoneName; }
            set
            {
                _geozoneName = value;
                RaisePropertyChanged("GeozoneName");
                // The name feeds IsValid, so the OK button's enabled state is refreshed on every
                // change.
                CreateGeozoneCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// When the mode is Unknown, both of these flags are false.
        /// </summary>
        public bool IsSelectingExistedGroup => GroupOption == GroupOptions.Select;
        public bool IsCreatingNewGroup => GroupOption == GroupOptions.Create;

        public int CorridorWidthMinValue => 1;
        public int CorridorWidthMaxValue => 100;

        public int CorridorWidth
        {
            get { return _corridorWidth; }
            set
            {
                _corridorWidth = value;
                // The corridor width takes no part in validation, so it does not refresh the
                // create command.
                RaisePropertyChanged("CorridorWidth");
            }
        }

        public ObservableCollection<GeoZoneGroupViewModel> Groups
        {
            get { return _groups; }
        }

        public GeoZoneGroupViewModel SelectedGroup
        {
            get { return _selectedGroup; }
            set
            {
                _selectedGroup = value;
                RaisePropertyChanged("SelectedGroup");
            }
        }

        public string NewGroupName
        {
            get { return _newGroupName; }
            set
            {
                _newGroupName = value;
                RaisePropertyChanged("NewGroupName");
                CreateGeozoneCommand.RaiseCanExecuteChanged();
            }
        }

        private DialogFooterSettings CreateFooter()
        {
            var cancelCommand = new DelegateCommand(OnCancelCommand);
            var okButton = DialogButton.CreateOkButton(CreateGeozoneCommand, false);
            var cancelButton = DialogButton.CreateCancelButton(cancelCommand, false);
            return new DialogFooterSettings(okButton, cancelButton);
        }

        /// <summary>
        /// Besides the mode itself, this also re-raises IsCreatingNewGroup and NewGroupName, so the
        /// view re-reads the new-group-name error, which only applies in create mode.
        /// </summary>
        private GroupOptions GroupOption
        {
            get { return _groupOption; }
            set
            {
                _groupOption = value;
                RaisePropertyChanged("GroupOption");
                RaisePropertyChanged("IsCreatingNewGroup");
                RaisePropertyChanged("NewGroupName");
                CreateGeozoneCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// In any mode other than create, this returns SelectedGroup, which is null when there are
        /// no groups. In create mode, each call builds a new group instance with a fixed opaque
        /// colour and the SharedGlobal role.
        /// </summary>
        public GeoZoneGroupViewModel GetGroupViewModel()
        {
            if (!IsCreatingNewGroup) return SelectedGroup;

            return new GeoZoneGroupViewModel(NewGroupName) { Color = Color.FromArgb(255, 6, 51, 103), Role = PositionRole.SharedGlobal};
        }

        #endregion Properties

        #region Commands

        public bool HasGroups => _hasGroups;

        public bool CanCreateGroup => _canCreateGroup;

        public DelegateCommand CheckSelectExistedGroupCommand => _checkSelectExistedGroupCommand;
        public DelegateCommand CheckCreateNewGroupCommand => _checkCreateNewGroupCommand;
        private DelegateCommand CreateGeozoneCommand => _createGeozoneCommand;

        #endregion Commands

        #region Validation

        /// <summary>
        /// A non-empty string is the validation message for the named property, and an empty string
        /// means no error. Other property names always pass. The group checks apply only in select
        /// mode.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "GeozoneName":
                        if (!IsGeozoneNameValid)
                            return Resources.GeozoneCreation_EmptyGeozoneNameError;
                        break;
                    case "NewGroupName":
                        if (!IsNewGroupNameValid)
                            return Resources.GeozoneCreation_EmptyGroupNameError;
                        break;
                    case "SelectedGroup":
                        if (IsSelectingExistedGroup)
                        {
                            if (SelectedGroup == null) return Resources.GeozoneCreation_NullGroupError;

                            if (!SelectedGroup.CanAddZone) return Resources.GeozoneCreation_NotAllowedToAddGeozoneError;
                        }
                        break;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// For example, in select mode with the name "A" and a selected group that allows zones,
        /// this is true even when NewGroupName is empty.
        /// </summary>
        public override bool IsValid => IsValidGroupOption && IsGeozoneNameValid && IsNewGroupNameValid && IsSelectedGroupValid;
        private bool IsGeozoneNameValid => !string.IsNullOrEmpty(GeozoneName);
        private bool IsNewGroupNameValid => !IsCreatingNewGroup || !string.IsNullOrEmpty(NewGroupName);
        /// <summary>
        /// CanAddZone is checked again even though the constructor already filtered on it.
        /// </summary>
        private bool IsSelectedGroupValid => !IsSelectingExistedGroup || (SelectedGroup != null && SelectedGroup.CanAddZone);
        private bool IsValidGroupOption => GroupOption != GroupOptions.Unknown;

        #endregion Validation

        #region IDialog

        public event EventHandler<DialogResultEventArgs> Completed;

        public DialogHeaderSettings HeaderSettings => _headerSettings;
        public DialogFooterSettings FooterSettings => _footerSettings;

        // ReSharper disable once MemberCanBePrivate.Global
        protected virtual void OnCompleted(DialogResultEventArgs e)
        {
            // If nothing is subscribed, raising Completed does nothing.
            Completed?.Invoke(this, e);
        }

        #endregion IDialog

        #region Implementations

        private void HandleCheckCreateNewGroupCommand()
        {
            GroupOption = GroupOptions.Create;
        }

        private bool HandleCheckCreateNewGroupCanExecute()
        {
            // These can-execute results rest on flags fixed at construction, so they never need
            // re-querying.
            return CanCreateGroup;
        }

        private void HandleCheckSelectExistedGroupCommand()
        {
            GroupOption = GroupOptions.Select;
        }

        private bool HandleCheckSelectExistedGroupCanExecute()
        {
            return HasGroups;
        }

        private void HandleCreateGeozoneCommand()
        {
            // The command only signals a positive result, and creating the zone is left to the
            // Completed handler.
            OnCompleted(new DialogResultEventArgs(true));
        }

        private bool HandleCreateGeozoneCanExecute()
        {
            return IsValid;
        }

        private void OnCancelCommand()
        {
            // A false result tells the handler the dialog was dismissed without creating anything.
            OnCompleted(new DialogResultEventArgs(false));
        }

        #endregion Implementations
    }
}
