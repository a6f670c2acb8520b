/*
 * Edits a set of grid profiles, each an ordered list of chosen columns, and maps unit groups to
 * the profile each one uses. The constructor or Init loads a GridProfilesSetting into working
 * copies: cloned profile view models, a group-id to profile-id dictionary and a list of user-added
 * sensor columns. Choosing a group picks its mapped profile. Choosing a profile rebuilds
 * AvailableColumns from the default column set plus the sensor columns, minus whatever the profile
 * already shows. Commands move columns between the two lists, reorder them, add or remove sensor
 * columns, and create, clone, rename or delete profiles; GetFilledSetting then packs the edited
 * state back into a new setting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Scout.Explorer.Modules.OnlineData.GridProfilesSettings;
using Scout.Explorer.Modules.OnlineData.Properties;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Settings;
using Scout.Plugins.Core.Client.Settings.GridProfilesSettings;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Sensors;
using Uri = System.Uri;

namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor.Gps
{
    public class GridProfilesViewModel : SettingInfoViewModelBase
    {
        /// <summary>
        /// Maps a unit group id to the id of the profile that group uses. When the incoming maps
        /// repeat a group id, the last map wins. SelectedProfile's setter rewrites the entry for
        /// the current group, and GetFilledSetting writes every entry back out.
        /// </summary>
        Dictionary<Guid, Guid> _profilesMapping;

        /// <summary>
        /// Each command has an enabled and a disabled cursor image. The matching *ImageUri getter
        /// returns one of the pair based on that command's can-execute check.
        /// </summary>
        private readonly Uri _selectColumnEnabledImageUri = new Uri("/Scout.Plugins.MapDataHistory;component/Resources/Icons/NextSmallEnabled.cur", UriKind.Relative);
        private readonly Uri _selectColumnDisabledImageUri = new Uri("/Scout.Plugins.MapDataHistory;component/Resources/Icons/NextSmallDisabled.cur", UriKind.Relative);
        private readonly Uri _unselectColumnEnabledImageUri = new Uri("/Scout.Plugins.MapDataHistory;component/Resources/Icons/PreviousSmallEnabled.cur", UriKind.Relative);
        private readonly Uri _unselectColumnDisabledImageUri = new Uri("/Scout.Plugins.MapDataHistory;component/Resources/Icons/PreviousSmallDisabled.cur", UriKind.Relative);
        private readonly Uri _moveUpColumnEnabledImageUri = new Uri("/Scout.Plugins.MapDataHistory;component/Resources/Icons/arrow_up.cur", UriKind.Relative);
        private readonly Uri _moveUpColumnDisabledImageUri = new Uri("/Scout.Plugins.MapDataHistory;component/Resources/Icons/arrow_up_disabled.cur", UriKind.Relative);
        private readonly Uri _moveDownColumnEnabledImageUri = new Uri("/Scout.Plugins.MapDataHistory;component/Resources/Icons/arrow_down.cur", UriKind.Relative);
        private readonly Uri _moveDownColumnDisabledImageUri = new Uri("/Scout.Plugins.MapDataHistory;component/Resources/Icons/arrow_down_disabled.cur", UriKind.Relative);

        /// <summary>
        /// Reading this property runs ValidateProfiles, so a read can pop up an alert for the first
        /// profile that has no columns.
        /// </summary>
        public override bool IsValid
        {
            get { return base.IsValid && ValidateProfiles(); }
            protected set { base.IsValid = value; }
        }

        /// <summary>
        /// Order matters here: InitializeCommands must run before SelectedSensor is assigned,
        /// because that setter calls InvalidateCommands, which dereferences every command.
        /// Subscribe must also come after Profiles is built.
        /// </summary>
        public GridProfilesViewModel(GridProfilesSetting setting, IEnumerable<UnitGroupViewModel> groups)
            : base(setting)
        {
            // Copies the groups into a fresh collection, so later changes to the caller's sequence
            // are not seen here.
            UnitGroups = new System.Collections.ObjectModel.ObservableCollection<UnitGroupViewModel>(groups);

            _profilesMapping = new Dictionary<Guid, Guid>();
            if (setting.GroupProfileMaps != null)
            {
                foreach (var map in setting.GroupProfileMaps)
                {
                    _profilesMapping[map.GroupId] = map.ProfileId;
                }
            }

            InitializeCommands();

            AvailableColumns = new System.Collections.ObjectModel.ObservableCollection<GridColumnOptionsViewModel>();
            // Wraps every stored sensor column in a view model once. SetupAvailableColumns reuses
            // these same instances rather than recreating them.
            SensorAvailableColumns = setting.SensorAvailableColumns.Select((item) => new GridColumnOptionsViewModel(item)).ToList();
            // Profiles with a registered provider id get the provider's default name. Then a
            // default profile is added for each registered provider that has no stored profile.
            var profiles = setting.Profiles.Select(RenameGridProfileIfDefault);
            profiles = AddMissingDefaultProfiles(profiles);
            // Each profile is cloned before wrapping, so edits made here do not touch the setting
            // object passed in until GetFilledSetting builds a new one.
            Profiles = new System.Collections.ObjectModel.ObservableCollection<GridProfileViewModel>(profiles.Select((profile) => new GridProfileViewModel(profile.Clone())));
            Sensors = new List<SensorInfo>(SensorManager.Instance.GetLogicalSensors());
            SelectedSensor = Sensors.FirstOrDefault();
            Subscribe();
        }
        
        /// <summary>
        /// Reloads the same state the constructor builds and raises a change for each replaced
        /// property, so bound views refresh. It does not create commands, so it may only be called
        /// on an already constructed instance.
        /// </summary>
        public void Init(GridProfilesSetting setting, IEnumerable<UnitGroupViewModel> groups)
        {
            UnitGroups = new System.Collections.ObjectModel.ObservableCollection<UnitGroupViewModel>(groups);
            RaisePropertyChanged(() => UnitGroups);

            _profilesMapping = new Dictionary<Guid, Guid>();
            if (setting.GroupProfileMaps != null)
            {
                foreach (var map in setting.GroupProfileMaps)
                {
                    _profilesMapping[map.GroupId] = map.ProfileId;
                }
            }
            AvailableColumns = new System.Collections.ObjectModel.ObservableCollection<GridColumnOptionsViewModel>();
            RaisePropertyChanged(() => AvailableColumns);

            SensorAvailableColumns = setting.SensorAvailableColumns.Select((item) => new GridColumnOptionsViewModel(item)).ToList();
            RaisePropertyChanged(() => SensorAvailableColumns);

            var profiles = setting.Profiles.Select(RenameGridProfileIfDefault);
            profiles = AddMissingDefaultProfiles(profiles);
            Profiles = new System.Collections.ObjectModel.ObservableCollection<GridProfileViewModel>(profiles.Select((profile) => new GridProfileViewModel(profile.Clone())));
            RaisePropertyChanged(() => Profiles);

            Sensors = new List<SensorInfo>(SensorManager.Instance.GetLogicalSensors());
            RaisePropertyChanged(() => Sensors);
            // Assigning through the setter also refreshes SensorColumnNumber and the command
            // states. FirstOrDefault leaves this null when no logical sensors exist.
            SelectedSensor = Sensors.FirstOrDefault();
            Subscribe();
        }

        /// <summary>
        /// Builds a new setting from the working state. Profiles are cloned again, so the result
        /// shares no profile objects with this view model. Sensor columns are passed as their
        /// existing Setting objects.
        /// </summary>
        public GridProfilesSetting GetFilledSetting()
        {
            var groupProfiles = _profilesMapping.Select(map => new GridGroupProfileMap(map.Key, map.Value)).ToArray();
            return new GridProfilesSetting() { Profiles = Profiles.Select(item => item.ProfileSetting.Clone()).ToArray(), GroupProfileMaps = groupProfiles, SensorAvailableColumns = SensorAvailableColumns.Select(item => item.Setting).ToArray()};
        }

        /// <summary>
        /// Returns null unchanged. Returns the profile itself when no provider owns its id.
        /// Otherwise it returns a clone renamed to the provider's default profile name, leaving the
        /// caller's object as it was.
        /// </summary>
        private GridProfile RenameGridProfileIfDefault(GridProfile profile)
        {
            if (profile == null)
            {
                return null;
            }

            if (!GridProfilesProvidersController.Instance.ContainsProvider(profile.Id))
            {
                return profile;
            }

            GridProfile editedProfile = profile.Clone();
            editedProfile.Name = GridProfilesProvidersController.Instance.GetDefaultProfile(editedProfile.Id).Name;
            return editedProfile;
        }

        /// <summary>
        /// Puts registered providers first, in registration order, then all other profiles. For
        /// example, with providers [A, B] and existing profiles [B, X], the loop adds a fresh
        /// default for A, then the existing B, and then X is appended, giving [defaultA, B, X].
        /// </summary>
        private GridProfile[] AddMissingDefaultProfiles(IEnumerable<GridProfile> existingProfiles)
        {
            List<GridProfile> addedProfiles = new List<GridProfile>();
            // ToDictionary throws ArgumentException if two existing profiles share an Id. Entries
            // are removed as providers claim them, so only non-provider profiles remain by the
            // AddRange step.
            var profilesToAdd = existingProfiles.ToDictionary(val => val.Id);

            foreach (var providerId in GridProfilesProvidersController.Instance.GetRegisteredProviders())
            {
                if (profilesToAdd.ContainsKey(providerId))
                {
                    addedProfiles.Add(profilesToAdd[providerId]);
                    profilesToAdd.Remove(providerId);
                    continue;
                }

                GridProfile profile = GridProfilesProvidersController.Instance.GetDefaultProfile(providerId);
                addedProfiles.Add(profile);
            }

            addedProfiles.AddRange(profilesToAdd.Values);
            return addedProfiles.ToArray();
        }


        /// <summary>
        /// Add-new and clone profile commands get no can-execute check, so they are always enabled.
        /// Rename and delete are disabled for provider-owned profiles.
        /// </summary>
        private void InitializeCommands()
        {
            #region Sensors

            AddSensorColumnCommand = new DelegateCommand(AddSensorColumnCommandExecute, CanAddSensorColumn);
            RemoveSensorColumnCommand = new DelegateCommand(RemoveSensorColumnCommandExecute, CanRemoveSensorCommand);

            #endregion

            #region Available Columns

            SelectColumnCommand = new DelegateCommand(SelectColumnCommandExecute, SelectColumnCommandCanExecute);
            UnselectColumnCommand = new DelegateCommand(UnselectColumnCommandExecute, UnselectColumnCommandCanExecute);

            MoveUpColumnCommand = new DelegateCommand(MoveUpColumnCommandExecute, MoveUpColumnCommandCanExecute);
            MoveDownColumnCommand = new DelegateCommand(MoveDownColumnCommandExecute, MoveDownColumnCommandCanExecute);

            #endregion

            #region Profiles
            AddNewProfileCommand = new DelegateCommand(AddNewProfileCommandExecute);
            CloneProfileCommand = new DelegateCommand(CloneProfileCommandExecute);
            RenameProfileCommand = new DelegateCommand(RenameProfileCommandExecute, CanRenameProfile);
            DeleteProfileCommand = new DelegateCommand(DeleteProfileCommandExecute, CanDeleteProfile);

            #endregion
        }

        #region Options

        public System.Collections.ObjectModel.ObservableCollection<UnitGroupViewModel> UnitGroups { get; private set; }

        private UnitGroupViewModel _selectedGroup;
        /// <summary>
        /// Selecting a group selects its mapped profile. If the group has no mapping, or its mapped
        /// id is no longer among Profiles, the first profile is selected. Because SelectedProfile's
        /// setter writes back into _profilesMapping, that fallback also becomes the group's stored
        /// mapping.
        /// </summary>
        public UnitGroupViewModel SelectedGroup
        {
            get
            {
                return _selectedGroup;
            }
            set
            {
                _selectedGroup = value;
                if (_selectedGroup == null)
                {
                    SelectedProfile = null;
                }
                else
                {
                    Guid profileId;
                    if (_profilesMapping.TryGetValue(_selectedGroup.Id, out profileId))
                    {
                        SelectedProfile = Profiles.FirstOrDefault(item => item.Id == profileId) ?? Profiles.FirstOrDefault();
                    }
                    else
                    {
                        SelectedProfile = Profiles.FirstOrDefault();
                    }
                }
                RaisePropertyChanged(() => SelectedGroup);
            }
        }

        private GridProfileViewModel _selectedProfile;
        /// <summary>
        /// The side effects run in a fixed order: record the profile against the current group and
        /// flag the group changed, rebuild AvailableColumns, select the profile's first column,
        /// sort by Order, then refresh commands. Assigning the same instance returns early with no
        /// side effects.
        /// </summary>
        public GridProfileViewModel SelectedProfile
        {
            get
            {
                return _selectedProfile;
            }
            set
            {
                if (_selectedProfile == value)
                {
                    return;
                }

                // A switch from no profile, which is the initial selection, does not mark the
                // editor changed. Any other switch, including to null, sets IsChanged to true.
                bool reset = (_selectedProfile == null);

                _selectedProfile = value;

                var group = SelectedGroup;
                if (group != null && _selectedProfile != null)
                {
                    _profilesMapping[group.Id] = _selectedProfile.Id;
                    group.IsChanged = true;
                }

                SetupAvailableColumns(value);
                if (_selectedProfile != null)
                {
                    _selectedProfile.CurrentSelectedColumn = _selectedProfile.SelectedColumns.FirstOrDefault();
                    _selectedProfile.SortColumnsByOrder();
                }
                RaisePropertyChanged(() => SelectedProfile);
                InvalidateCommands();
                IsChanged = !reset;
            }
        }

        private GridColumnOptionsViewModel _currentAvailableColumn;
        /// <summary>
        /// Every assignment refreshes command states, since select and remove-sensor both depend on
        /// this column.
        /// </summary>
        public GridColumnOptionsViewModel CurrentAvailableColumn
        {
            get
            {
                return _currentAvailableColumn;
            }
            set
            {
                _currentAvailableColumn = value;
                RaisePropertyChanged(() => CurrentAvailableColumn);
                InvalidateCommands();
            }
        }

        #endregion

        #region Profiles

        public System.Collections.ObjectModel.ObservableCollection<GridProfileViewModel> Profiles { get; set; }

        private void AddNewProfileCommandExecute()
        {
            // The new profile starts with no columns, so ValidateProfiles rejects it until at
            // least one column is selected.
            ApplyProfileName((name) => AddProfile(name, new List<GridColumnOption>()));
        }

        private void CloneProfileCommandExecute()
        {
            if (SelectedProfile == null)
            {
                return;
            }
            // Only the column options are cloned into the new profile. The clone gets a new Guid
            // from AddProfile and a name built from the resource format around the source name,
            // which the user can edit in the prompt.
            ApplyProfileName((name) => AddProfile(name, new List<GridColumnOption>(SelectedProfile.ProfileSetting.SelectedColumns.Select(item => item.Clone()))), string.Format(Resources.GridColumnEditor_CloneProfileNameDefault, SelectedProfile.Name));
        }

        private void RenameProfileCommandExecute()
        {
            // The name is applied straight to SelectedProfile once the prompt accepts it. The
            // command is only enabled for profiles not owned by a provider.
            ApplyProfileName(name => SelectedProfile.Name = name, SelectedProfile.Name);
        }

        /// <summary>
        /// Shows a name prompt, prefilled with oldProfileName, and runs the action only for an
        /// accepted name. An empty name is ignored silently. A name used by another profile, or
        /// longer than 37 characters, shows a message and is dropped. A profile keeping its own
        /// name passes the duplicate check, because profiles named oldProfileName are excluded from
        /// it.
        /// </summary>
        private void ApplyProfileName(Action<string> useProfileNameAction, string oldProfileName = null)
        {
            DialogHelper.ShowPrompt(Resources.GridColumnsEditor_ProfileNameRequestTitle, (name) =>
            {
                const int maxProfileNameLength = 37;
                if (string.IsNullOrEmpty(name))
                {
                    return;
                }

                if (Profiles.Any(item => item.Name == name && item.Name != oldProfileName))
                {
                    DialogHelper.ShowMessage(Resources.GridColumnsEditor_ProfileAlreadyExistsText, Infrastructure.Client.Dialog.Message.MessageButtons.OK);
                    return;
                }

                if (name.Length > maxProfileNameLength)
                {
                    DialogHelper.ShowMessage(Resources.GridColumnsEditor_ProfileNameRestriction, Infrastructure.Client.Dialog.Message.MessageButtons.OK);
                    return;
                }


                if (useProfileNameAction != null)
                {
                    useProfileNameAction(name);
                }
            }, string.Empty, oldProfileName);
        }

        /// <summary>
        /// Gives the new profile a fresh Guid and hooks its property changes before adding it.
        /// Selecting it triggers SelectedProfile's rebuild of AvailableColumns, and setting its
        /// IsChanged flag propagates to this editor through PropertyChangedSubscribtion.
        /// </summary>
        private void AddProfile(string name, IEnumerable<GridColumnOption> columns)
        {
            var columnOptions = columns.ToArray();
            GridProfileViewModel viewModel = new GridProfileViewModel(new GridProfile(Guid.NewGuid(), name, columnOptions));

            viewModel.PropertyChanged += PropertyChangedSubscribtion;

            Profiles.Add(viewModel);
            SelectedProfile = viewModel;
            SelectedProfile.IsChanged = true;
            InvalidateCommands();
        }

        /// <summary>
        /// Listens to profile view models by property name string. A change to SelectedColumns
        /// re-evaluates commands, and any IsChanged notification marks the whole editor changed.
        /// </summary>
        private void PropertyChangedSubscribtion(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedColumns")
            {
                InvalidateCommands();
            }
            if (e.PropertyName == "IsChanged")
            {
                IsChanged = true;
            }
        }

        /// <summary>
        /// Unsubscribes first, so running this again over the same profiles does not attach
        /// handlers twice. It covers each profile and each of its selected columns.
        /// </summary>
        private void Subscribe()
        {
            Unsubscribe();

            foreach (var profile in Profiles)
            {
                profile.PropertyChanged += PropertyChangedSubscribtion;
                foreach (var column in profile.SelectedColumns)
                {
                    column.PropertyChanged += OnColumnPropertyChanged;
                }
            }
        }

        private void Unsubscribe()
        {

            foreach (var profile in Profiles)
            {
                profile.PropertyChanged -= PropertyChangedSubscribtion;
                foreach (var column in profile.SelectedColumns)
                {
                    column.PropertyChanged -= OnColumnPropertyChanged;
                }
            }
        }

        private void DeleteProfileCommandExecute()
        {
            // The index is read before SelectedProfile is moved to the first profile, because the
            // removal is done by that position.
            var index = Profiles.IndexOf(SelectedProfile);
            
            SelectedProfile = Profiles.FirstOrDefault();
            Profiles.RemoveAt(index);
        }

        /// <summary>
        /// Profiles whose id belongs to a registered provider cannot be deleted.
        /// AddMissingDefaultProfiles would only restore them on the next load.
        /// </summary>
        private bool CanDeleteProfile()
        {
            var profile = SelectedProfile;
            if (profile == null)
            {
                return false;
            }
            return !GridProfilesProvidersController.Instance.ContainsProvider(profile.Id);
        }

        private bool CanRenameProfile()
        {
            var profile = SelectedProfile;
            if (profile == null)
            {
                return false;
            }
            return !GridProfilesProvidersController.Instance.ContainsProvider(profile.Id);
        }

        public DelegateCommand AddNewProfileCommand { get; set; }
        public DelegateCommand CloneProfileCommand { get; set; }
        public DelegateCommand RenameProfileCommand { get; set; }
        public DelegateCommand DeleteProfileCommand { get; set; }

        #endregion

        #region Sensors

        /// <summary>
        /// Changing the sensor re-raises SensorColumnNumber so its validation reruns. The same
        /// number can be free for one sensor type and taken for another.
        /// </summary>
        public SensorInfo SelectedSensor
        {
            get
            {
                return _selectedSensor;
            }
            set
            {
                _selectedSensor = value;
                RaisePropertyChanged(() => SelectedSensor);
                RaisePropertyChanged(() => SensorColumnNumber);
                InvalidateCommands();
            }
        }

        private SensorInfo _selectedSensor;

        /// <summary>
        /// Kept as raw text so that non-numeric input can reach the indexer's validation instead of
        /// failing at the binding.
        /// </summary>
        public string SensorColumnNumber
        {
            get
            {
                return _sensorColumnNumber;
            }
            set
            {
                _sensorColumnNumber = value;
                RaisePropertyChanged(() => SensorColumnNumber);
                InvalidateCommands();
            }
        }
        private string _sensorColumnNumber;

        public List<SensorInfo> Sensors { get; set; }

        public List<GridColumnOptionsViewModel> SensorAvailableColumns { get; set; }

        public System.Collections.ObjectModel.ObservableCollection<GridColumnOptionsViewModel> AvailableColumns { get; set; }

        public DelegateCommand AddSensorColumnCommand { get; set; }

        /// <summary>
        /// Returns an empty string when the number is usable, otherwise an error text. For example,
        /// the text "3" with the selected sensor's type gives the id "Sensor&lt;type&gt;_3". That
        /// id counts as busy if it is in AvailableColumns or among the current profile's selected
        /// columns. Input such as "abc" or "-1" gives the invalid-number text.
        /// </summary>
        private string CheckAddSensorColumn()
        {
            int number;
            if (int.TryParse(SensorColumnNumber, out number) && number >= 0)
            {
                // SelectedSensor is dereferenced without a check, and it is null when no logical
                // sensors exist.
                string columnId = string.Format("Sensor{0}_{1}", SelectedSensor.SensorType, number);
                if (AvailableColumns.Any(item => item.ColumnId == columnId) || (SelectedProfile != null && SelectedProfile.SelectedColumns.Any(item => item.ColumnId == columnId)))
                {
                    return Resources.GridColumnsEditor_NumberIsBusyText;
                }
                return string.Empty;
            }
            return Resources.GridColumnsEditor_InvalidNumberText;
        }

        private bool CanAddSensorColumn()
        {
            // This comparison is ordinal, so only an exactly empty result counts as valid.
            return CheckAddSensorColumn() == string.Empty;
        }

        /// <summary>
        /// Builds the column id with the same format that CheckAddSensorColumn tests. The new
        /// column goes into both SensorAvailableColumns, which is persisted, and AvailableColumns,
        /// which is shown, and becomes the current available column.
        /// </summary>
        private void AddSensorColumnCommandExecute()
        {
            int number;
            // The parse result is ignored. The command's can-execute check has already required a
            // non-negative integer.
            int.TryParse(SensorColumnNumber, out number);

            GridColumnOptionsViewModel item = new GridColumnOptionsViewModel(new GridColumnOption(string.Format("Sensor{0}_{1}", SelectedSensor.SensorType, number), SelectedSensor.SensorType, number));

            item.PropertyChanged += OnColumnPropertyChanged;

            SensorAvailableColumns.Add(item);
            AvailableColumns.Add(item);
            SetCurrentAvailableColumnOnLast();
            InvalidateCommands();
            RaisePropertyChanged(() => SensorColumnNumber);
            IsChanged = true;
        }

        /// <summary>
        /// Bubbles column IsChanged up to the editor. On a MagnitudeType change, the editor's
        /// validity is set to that single column's IsValid.
        /// </summary>
        private void OnColumnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsChanged")
            {
                IsChanged = true;
            }
            if (e.PropertyName == "MagnitudeType")
            {
                var column = sender as GridColumnOptionsViewModel;
                if (column != null)
                {
                    IsValid = column.IsValid;
                }
            }
        }


        /// <summary>
        /// These four helpers do nothing when the list they work on is missing. They leave the
        /// current column null when the list is empty.
        /// </summary>
        private void SetCurrentAvailableColumnOnFirst()
        {
            if (AvailableColumns == null)
            {
                return;
            }

            var columnsCount = AvailableColumns.Count;
            CurrentAvailableColumn = columnsCount > 0 ? AvailableColumns[0] : null;
        }

        private void SetCurrentAvailableColumnOnLast()
        {
            if (AvailableColumns == null)
            {
                return;
            }
            CurrentAvailableColumn = AvailableColumns.Count > 0 ? AvailableColumns[AvailableColumns.Count - 1] : null;
        }

        private void SetCurrentSelectedColumnOnFirst()
        {
            if (SelectedProfile == null || SelectedProfile.SelectedColumns == null)
            {
                return;
            }

            var columnsCount = SelectedProfile.SelectedColumns.Count;
            SelectedProfile.CurrentSelectedColumn = columnsCount > 0 ? SelectedProfile.SelectedColumns[0] : null;
        }

        private void SetCurrentSelectedColumnOnLast()
        {
            if (SelectedProfile == null || SelectedProfile.SelectedColumns == null)
            {
                return;
            }

            var columnsCount = SelectedProfile.SelectedColumns.Count;
            SelectedProfile.CurrentSelectedColumn = columnsCount > 0
                                                        ? SelectedProfile.SelectedColumns[columnsCount - 1]
                                                        : null;
        }

        public DelegateCommand RemoveSensorColumnCommand { get; set; }

        /// <summary>
        /// Only sensor columns can be removed. Built-in default columns are recreated on every
        /// SetupAvailableColumns call anyway.
        /// </summary>
        private void RemoveSensorColumnCommandExecute()
        {
            var column = CurrentAvailableColumn;
            if (column == null || column.Setting == null || !column.Setting.IsSensorColumn)
            {
                return;
            }

            // Detached so the removed column no longer raises IsChanged or validity changes on
            // this editor.
            column.PropertyChanged -= OnColumnPropertyChanged;

            SensorAvailableColumns.Remove(column);
            AvailableColumns.Remove(column);
            SetCurrentAvailableColumnOnLast();
            RaisePropertyChanged(() => SelectedSensor);
            RaisePropertyChanged(() => SensorColumnNumber);
            InvalidateCommands();
            IsChanged = true;
        }

        private bool CanRemoveSensorCommand()
        {
            var column = CurrentAvailableColumn;
            return column != null && column.Setting != null && column.Setting.IsSensorColumn;
        }

        #endregion

        #region Columns

        public DelegateCommand SelectColumnCommand { get; set; }
        public DelegateCommand UnselectColumnCommand { get; set; }

        /// <summary>
        /// Moves the current available column to the end of the profile's selection. After the
        /// reorder, it gets Order equal to the selected count plus one, so with three selected
        /// columns it gets 4. Afterwards the moved column is current in the selected list, and the
        /// first remaining column is current in the available list.
        /// </summary>
        private void SelectColumnCommandExecute()
        {
            if (CurrentAvailableColumn == null)
            {
                return;
            }

            // SelectedProfile is used without a null check. The command's can-execute requires it,
            // but a direct call does not.
            SelectedProfile.ReorderColumns();
            CurrentAvailableColumn.Order = SelectedProfile.SelectedColumns.Count + 1;

            SelectedProfile.AddSelectedColumn(CurrentAvailableColumn);
            AvailableColumns.Remove(CurrentAvailableColumn);

            SetCurrentSelectedColumnOnLast();
            SetCurrentAvailableColumnOnFirst();

            InvalidateCommands();

            IsChanged = true;
            SelectedProfile.IsChanged = true;
            RaisePropertyChanged("MagnitudeType");
        }

        private bool SelectColumnCommandCanExecute()
        {
            return SelectedProfile != null &&
                SelectedProfile.SelectedColumns != null &&
                AvailableColumns != null &&
                AvailableColumns.Count > 0 && CurrentAvailableColumn != null;
        }

        public Uri SelectColumnImageUri
        {
            get
            {
                return SelectColumnCommandCanExecute() ? _selectColumnEnabledImageUri : _selectColumnDisabledImageUri;
            }
        }

        /// <summary>
        /// Moves the profile's current selected column back to the end of the available list. Its
        /// Order is set to the available count plus one. The first selected column then becomes
        /// current.
        /// </summary>
        private void UnselectColumnCommandExecute()
        {
            if (SelectedProfile == null || SelectedProfile.CurrentSelectedColumn == null)
            {
                return;
            }

            SelectedProfile.RemoveSelectedColumn(SelectedProfile.CurrentSelectedColumn);
            SelectedProfile.ReorderColumns();
            // This runs after RemoveSelectedColumn, so CurrentSelectedColumn still refers to the
            // removed column at this point.
            SelectedProfile.CurrentSelectedColumn.Order = AvailableColumns.Count + 1;
            AvailableColumns.Add(SelectedProfile.CurrentSelectedColumn);
            SelectedProfile.SelectedColumns.Remove(SelectedProfile.CurrentSelectedColumn);

            SetCurrentSelectedColumnOnFirst();
            SetCurrentAvailableColumnOnLast();
            InvalidateCommands();

            IsChanged = true;
            SelectedProfile.IsChanged = true;
            RaisePropertyChanged("MagnitudeType");
        }

        private bool UnselectColumnCommandCanExecute()
        {
            if (SelectedProfile == null || SelectedProfile.SelectedColumns == null)
            {
                return false;
            }

            return SelectedProfile.SelectedColumns.Count > 0 && SelectedProfile.CurrentSelectedColumn != null;
        }

        public Uri UnselectColumnImageUri
        {
            get
            {
                return UnselectColumnCommandCanExecute() ? _unselectColumnEnabledImageUri : _unselectColumnDisabledImageUri;
            }
        }

        public DelegateCommand MoveUpColumnCommand { get; set; }
        public DelegateCommand MoveDownColumnCommand { get; set; }

        /// <summary>
        /// Swaps Order values with the column just above, then re-sorts and keeps the moved column
        /// current. For example, with orders [1, 2, 3] and the third column current, it takes order
        /// 2 and its neighbour takes 3. After sorting, it sits at index 1, which is selected.
        /// </summary>
        private void MoveUpColumnCommandExecute()
        {
            if (SelectedProfile.CurrentSelectedColumn == null)
            {
                return;
            }

            var currentColumnIndex = GetColumnIndex(SelectedProfile.CurrentSelectedColumn);
            var currentColumnOrder = SelectedProfile.CurrentSelectedColumn.Order;
            if (SelectedProfile.SelectedColumns.Count < 2 || currentColumnIndex == 0)
            {
                return;
            }

            var prevColumnOrder = SelectedProfile.SelectedColumns[currentColumnIndex - 1].Order;
            SelectedProfile.SelectedColumns[currentColumnIndex - 1].Order = currentColumnOrder;
            SelectedProfile.CurrentSelectedColumn.Order = prevColumnOrder;

            SelectedProfile.SortColumnsByOrder();
            SelectedProfile.CurrentSelectedColumn = SelectedProfile.SelectedColumns[currentColumnIndex - 1];
            
            InvalidateCommands();
        }

        private bool MoveUpColumnCommandCanExecute()
        {
            var profile = SelectedProfile;
            if (profile == null)
            {
                return false;
            }
            // GetColumnIndex returns -1 for a column not in the list, and that also fails this
            // check.
            return profile.CurrentSelectedColumn != null && GetColumnIndex(profile.CurrentSelectedColumn) > 0;
        }

        public Uri MoveUpColumnImageUri
        {
            get
            {
                return MoveUpColumnCommandCanExecute() ? _moveUpColumnEnabledImageUri : _moveUpColumnDisabledImageUri;
            }
        }

        /// <summary>
        /// Mirror of MoveUp: swaps Order with the next column and follows the moved column to its
        /// new index. It returns early on the last column or when fewer than two columns exist.
        /// </summary>
        private void MoveDownColumnCommandExecute()
        {
            if (SelectedProfile.CurrentSelectedColumn == null)
            {
                return;
            }

            var currentColumnIndex = GetColumnIndex(SelectedProfile.CurrentSelectedColumn);
            var currentColumnOrder = SelectedProfile.CurrentSelectedColumn.Order;
            if (SelectedProfile.SelectedColumns.Count < 2 || currentColumnIndex == SelectedProfile.SelectedColumns.Count - 1)
            {
                return;
            }

            var nextColumnOrder = SelectedProfile.SelectedColumns[currentColumnIndex + 1].Order;
            SelectedProfile.SelectedColumns[currentColumnIndex + 1].Order = currentColumnOrder;
            SelectedProfile.CurrentSelectedColumn.Order = nextColumnOrder;

            SelectedProfile.SortColumnsByOrder();
            SelectedProfile.CurrentSelectedColumn = SelectedProfile.SelectedColumns[currentColumnIndex + 1];
            
            InvalidateCommands();
        }

        private bool MoveDownColumnCommandCanExecute()
        {
            var profile = SelectedProfile;
            if (profile == null)
            {
                return false;
            }
            // Disabled on the last column, where index equals count minus one, and on a column
            // that is not in the list.
            return profile.CurrentSelectedColumn != null && GetColumnIndex(profile.CurrentSelectedColumn) < profile.SelectedColumns.Count - 1;
        }

        private int GetColumnIndex(GridColumnOptionsViewModel column)
        {
            return SelectedProfile.SelectedColumns.IndexOf(column);
        }

        public Uri MoveDownColumnImageUri
        {
            get
            {
                return MoveDownColumnCommandCanExecute() ? _moveDownColumnEnabledImageUri : _moveDownColumnDisabledImageUri;
            }
        }

        /// <summary>
        /// Creates new view models for the default columns on every call, but reuses the shared
        /// sensor column instances. Both are skipped when their ColumnId is already selected. An
        /// empty selection makes everything available, and a null profile makes nothing available.
        /// Items are then numbered 0, 1, 2 and so on in the order they were added.
        /// </summary>
        private void SetupAvailableColumns(GridProfileViewModel profile)
        {
            var availableColumns = new List<GridColumnOptionsViewModel>();
            if (profile != null)
            {
                var selectedColumns = profile.SelectedColumns ?? new System.Collections.ObjectModel.ObservableCollection<GridColumnOptionsViewModel>();

                // Keyed by ColumnId. A repeated id keeps the last column, and null entries are
                // skipped.
                var selectedColumnsDictionary = new Dictionary<string, GridColumnOptionsViewModel>();
                foreach (var column in selectedColumns)
                {
                    if (column != null)
                    {
                        selectedColumnsDictionary[column.ColumnId] = column;
                    }
                }

                var defaultProfile = GridProfilesDefColsProvider.CreateDefaultProfileColumns();
                foreach (var column in defaultProfile)
                {
                    if (!selectedColumnsDictionary.ContainsKey(column.ColumnId))
                    {
                        GridColumnOptionsViewModel columnViewModel = new GridColumnOptionsViewModel(column);
                        availableColumns.Add(columnViewModel);
                    }
                }

                foreach (var column in SensorAvailableColumns)
                {
                    if (!selectedColumnsDictionary.ContainsKey(column.ColumnId))
                    {
                        availableColumns.Add(column);
                    }
                }
            }

            foreach (var item in availableColumns)
            {
                item.PropertyChanged -= OnColumnPropertyChanged;
            }

            var index = 0;
            foreach (var item in availableColumns)
            {
                // Removing before adding keeps each column at one handler from this editor, even
                // for reused sensor columns that were hooked on earlier calls.
                item.PropertyChanged -= OnColumnPropertyChanged;
                item.PropertyChanged += OnColumnPropertyChanged;
                item.Order = index;
                index++;
            }

            // Replaced with a new collection, not cleared, so the change is announced with a
            // property-changed event.
            AvailableColumns = new System.Collections.ObjectModel.ObservableCollection<GridColumnOptionsViewModel>(availableColumns);
            RaisePropertyChanged(() => AvailableColumns);
        }
        #endregion

        #region Ok/Cancel implementation

        /// <summary>
        /// Validate all profiles for empty.
        /// </summary>
        public bool ValidateProfiles()
        {
            // Stops at the first profile that has no selected columns. It shows an alert naming
            // that profile, so at most one alert appears per call.
            foreach (var profile in Profiles)
            {
                if (profile.SelectedColumns.Count == 0)
                {
                    DialogHelper.ShowAlertMessage(string.Format("{0} \"{1}\" is invalid:{2}{3}", 
                        Resources.GridColumnsEditor_ProfileLabel ,
                        profile.Name,
                        Environment.NewLine,
                        Resources.GridColumnsEditor_NeedAddColumnText));
                    return false;
                }    
            }
            return true;
        }

        /// <summary>
        /// Clears the changed flags on every profile and on the editor. Unit group flags and the
        /// working data are left as they are.
        /// </summary>
        public void Reset()
        {
            foreach (var profile in Profiles)
            {
                profile.IsChanged = false;
            }
            IsChanged = false;
        }

        /// <summary>
        /// Re-evaluates every command's can-execute. It also re-raises the image URI properties,
        /// because their getters derive the enabled or disabled image from those same checks.
        /// </summary>
        private void InvalidateCommands()
        {
            RemoveSensorColumnCommand.RaiseCanExecuteChanged();
            AddSensorColumnCommand.RaiseCanExecuteChanged();

            AddNewProfileCommand.RaiseCanExecuteChanged();
            CloneProfileCommand.RaiseCanExecuteChanged();
            DeleteProfileCommand.RaiseCanExecuteChanged();
            RenameProfileCommand.RaiseCanExecuteChanged();

            MoveDownColumnCommand.RaiseCanExecuteChanged();
            MoveUpColumnCommand.RaiseCanExecuteChanged();

            SelectColumnCommand.RaiseCanExecuteChanged();
            UnselectColumnCommand.RaiseCanExecuteChanged();

            RaisePropertyChanged(() => SelectColumnImageUri);
            RaisePropertyChanged(() => UnselectColumnImageUri);

            RaisePropertyChanged(() => MoveUpColumnImageUri);
            RaisePropertyChanged(() => MoveDownColumnImageUri);
        }


        /// <summary>
        /// Error text for a bound property, where an empty string means no error. Only
        /// SensorColumnNumber is validated. Each lookup also refreshes the commands, so
        /// AddSensorColumnCommand tracks the text as it is typed.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                if (columnName == "SensorColumnNumber")
                {
                    var message = CheckAddSensorColumn();
                    InvalidateCommands();
                    return message;
                }
                return string.Empty; 
            }
        }
        #endregion
    }
}
