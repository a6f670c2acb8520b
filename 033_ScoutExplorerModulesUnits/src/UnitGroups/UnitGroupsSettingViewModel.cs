/*
 * Backs a settings page that shows unit groups as a tree of groups with their units. Users can
 * create, rename and delete groups, edit one unit's settings in a side panel, and export a group's
 * sensor or filter settings to a file. FillUnitGroups and ApplyIconSettings load the state, and
 * the selected tree item decides which view SubViewControl shows. Each opened unit keeps its
 * UnitSettingsViewModel in _unitSettings, and fetched or edited terminal and unit profiles sit in
 * dictionaries keyed by unit id. The Get... methods read the tree and these dictionaries back when
 * the page is saved.
 */
using Microsoft.Win32;
using Scout.Explorer.Modules.Units.Properties;
using Scout.Explorer.Modules.Units.UnitInformation;
using Scout.Explorer.Modules.Units.UnitInformation.Icons;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.TimeZone;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using Scout.Infrastructure.Client.Dialog.Message;
using System.Threading.Tasks;
using Scout.Plugins.Core;
using Scout.Plugins.Core.Client;
using Scout.Plugins.Core.Client.DomainObjectCustomData;
using Scout.Plugins.Core.Client.Settings.IconSettings;
using Scout.Plugins.Core.Client.TimeZone;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Client.Settings;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.Client.UnitProfiles;
using Scout.Plugins.Core.Units;
using Scout.Plugins.Core.TerminalProfiles;
using Scout.Plugins.Core.UnitProfiles.V1;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Platform.Domain.Units.UnitProfiles;
using Scout.Infrastructure.Serialization;
using Scout.Infrastructure.Client.Drawing;

namespace Scout.Explorer.Modules.Units.UnitGroups
{
    /// <summary>
    /// IsChanged, IsValid, IsBusy and RaisePropertyChanged are used here but not declared in this
    /// class, so they come from SettingInfoViewModelBase.
    /// </summary>
    public class UnitGroupsSettingViewModel : SettingInfoViewModelBase
    {
        /// <summary>
        /// Becomes true when a group is created, deleted or edited, or when a unit's group
        /// membership changes. Nothing in this class sets it back to false.
        /// </summary>
        public bool GroupsChanged { get; private set; }

        /// <summary>
        /// Builds the saveable group list from the current tree, not from the setting passed to the
        /// constructor. A group is kept only when its Guid id converts to a negative int. That is
        /// the id range OnCreateGroup hands out, so a group created as -1 is saved and a group
        /// converting to 5 is skipped.
        /// </summary>
        public UnitGroupsSetting GetUnitGroupsSettings()
        {
            // GetGroups yields one slot per top-level tree item, with null where an item does not
            // hold a group.
            var groups = GetGroups() ?? new UnitGroupViewModel[0];
            var unitGroups = new List<UnitGroupInfo>(groups.Length);

            foreach (var g in groups)
            {
                // Skips null slots, groups without a unit list, and groups whose id converts to
                // zero or above.
                if (g?.Units == null
                    || UnitGroupIdConverter.GuidToInt(g.Id) >= 0)
                {
                    continue;
                }

                // i is the next free slot in unitIds, so null units are not written and do not
                // move the later ids.
                int i = 0;
                var unitIds = new int[g.Units.Count];
                foreach (var u in g.Units)
                {
                    if (u == null)
                    {
                        continue;
                    }

                    unitIds[i] = u.UnitId;
                    i++;
                }

                // Only id, name and unit ids are saved here. A group's icon set link goes out
                // through GetIconsSettings instead.
                var groupInfo = new UnitGroupInfo
                {
                    Id = g.Id,
                    GroupName = g.Name,
                    UnitIds = unitIds
                };
                unitGroups.Add(groupInfo);
            }

            return new UnitGroupsSetting(unitGroups);
        }
        /// <summary>
        /// Turns the icon lists into a setting. Each icon reference in a user icon set is stored as
        /// a number: a non-negative value is a position in the custom icon list, and a negative
        /// value is an encoded position in the default icon list (see GetNegativeIndex). Positions
        /// are counted after null entries are filtered out, so they depend on the order
        /// ApplyIconSettings added the icons.
        /// </summary>
        public IconsSetting GetIconsSettings()
        {
            var iconSettings = new IconsSetting();

            // Both lists keep the relative order of UnitIcons. The positions written below are
            // positions in these filtered lists, not in UnitIcons.
            var customIcons = UnitIcons.Where(i => i != null && !i.IsDefault).ToList();
            var defaultIcons = UnitIcons.Where(i => i != null && i.IsDefault).ToList();

            // Built-in icon sets are left out, because ApplyIconSettings rebuilds them from
            // UnitIconSetHelper each time.
            var enhancedIconSets = UnitIconSets.Where(s => s != null && !s.IsDefault).ToList();

            // Custom icons are saved in the same order as customIcons, so every saved non-negative
            // index points at the matching entry of CustomIcons.
            iconSettings.CustomIcons = customIcons.Select(icon => icon?.ToIconSetting()).ToArray();
            var unitIconSetSettings = new List<UnitIconSetSetting>();

            foreach (var unitIconSet in enhancedIconSets)
            {
                if (unitIconSet == null)
                {
                    continue;
                }

                var iconSetSetting = new UnitIconSetSetting
                {
                    Id = unitIconSet.Id,
                    Name = unitIconSet.Name
                };

                // The four icon slots of a set use the same rule: try the custom list first, and
                // fall back to an encoded default-list position. For example, a moving icon at
                // custom position 2 is stored as 2, and one at default position 2 is stored as -3.
                var movingIconIndex = customIcons.IndexOf(unitIconSet.MovingIcon);
                if (movingIconIndex > -1)
                {
                    iconSetSetting.MovingIcon = movingIconIndex;
                }
                else
                {
                    movingIconIndex = defaultIcons.IndexOf(unitIconSet.MovingIcon);
                    iconSetSetting.MovingIcon = GetNegativeIndex(movingIconIndex);
                }

                var movingSelectedIconIndex = customIcons.IndexOf(unitIconSet.MovingSelectedIcon);
                if (movingSelectedIconIndex > -1)
                {
                    iconSetSetting.MovingSelectedIcon = movingSelectedIconIndex;
                }
                else
                {
                    movingSelectedIconIndex = defaultIcons.IndexOf(unitIconSet.MovingSelectedIcon);
                    iconSetSetting.MovingSelectedIcon = GetNegativeIndex(movingSelectedIconIndex);
                }
                
                var stoppedIconIndex = customIcons.IndexOf(unitIconSet.StoppedIcon);
                if (stoppedIconIndex > -1)
                {
                    iconSetSetting.StoppedIcon = stoppedIconIndex;
                }
                else
                {
                    stoppedIconIndex = defaultIcons.IndexOf(unitIconSet.StoppedIcon);
                    iconSetSetting.StoppedIcon = GetNegativeIndex(stoppedIconIndex);
                }

                var stoppedSelectedIconIndex = customIcons.IndexOf(unitIconSet.StoppedSelectedIcon);
                if (stoppedSelectedIconIndex > -1)
                {
                    iconSetSetting.StoppedSelectedIcon = stoppedSelectedIconIndex;
                }
                else
                {
                    stoppedSelectedIconIndex = defaultIcons.IndexOf(unitIconSet.StoppedSelectedIcon);
                    iconSetSetting.StoppedSelectedIcon = GetNegativeIndex(stoppedSelectedIconIndex);
                }

                unitIconSetSettings.Add(iconSetSetting);
            }

            iconSettings.UnitIconSets = unitIconSetSettings.ToArray();

            // The tree is read again here, so the maps reflect groups created, edited or deleted
            // in this session.
            var groups = GetGroups();
            var firstGroup = groups?.FirstOrDefault();

            // If the tree is empty, or its first item holds no group, the whole result is null and
            // the icon data built above is thrown away.
            if (firstGroup == null)
            {
                LogManager.DebugLog?.Error("Units Dictionary: invalid operation: getting groups is invalid.");
                return null;
            }
            // Per-unit icon set links are taken only from the first group's units. Units without
            // an icon set are left out.
            iconSettings.UnitIconSetsMaps = firstGroup.Units?.Where(u => u?.UnitIconSet != null)
                .Select(unit => new UnitIconSetMap(unit.UnitId, unit.UnitIconSet.Id)).ToArray();

            // One map per top-level tree item, with a null entry where the item holds no group.
            // The group's UnitIconSetId is the value OnEditGroup sets.
            iconSettings.GroupIconSetMaps = groups.Select(unitGroup => unitGroup == null ? null : new GroupIconSetMap(unitGroup.Id, unitGroup.UnitIconSetId)).ToArray();

            return iconSettings;
        }

        /// <summary>
        /// Maps a default-list position to a value below zero so it cannot clash with non-negative
        /// custom positions: 0 becomes -1, 1 becomes -2 and 4 becomes -5. The reverse is -(n + 1),
        /// so -3 goes back to position 2.
        /// </summary>
        private static int GetNegativeIndex(int index)
        {
            return index * -1 - 1;
        }

        /// <summary>
        /// Filled by ApplyIconSettings. The same collection instance is handed to the group editor
        /// and to every UnitSettingsViewModel, so they all see the same sets.
        /// </summary>
        private readonly ObservableCollection<UnitIconSetViewModel> _unitIconSets;
        private ObservableCollection<UnitIconSetViewModel> UnitIconSets
        {
            get { return _unitIconSets; }
        }

        /// <summary>
        /// Holds the default icons first, then the custom icons, in the order ApplyIconSettings
        /// added them. Icon sets and GetIconsSettings both depend on that order.
        /// </summary>
        private readonly ObservableCollection<IconViewModel> _unitIcons;
        private ObservableCollection<IconViewModel> UnitIcons
        {
            get { return _unitIcons; }
        }

        /// <summary>
        /// The setter raises no change notice. FillUnitGroups and OnCreateGroup raise it themselves
        /// after they change the tree.
        /// </summary>
        private ObservableCollection<CheckableTreeItem> _checkableTreeItems;
        public ObservableCollection<CheckableTreeItem> CheckableTreeItems
        {
            get { return _checkableTreeItems; }
            private set
            {
                _checkableTreeItems = value;
            }
        }

        /// <summary>
        /// The tree item the context menu was opened on. Both export commands act on this item, not
        /// on SelectedItem.
        /// </summary>
        private CheckableTreeItem _selectedContextItem;
        public CheckableTreeItem SelectedContextItem
        {
            get { return _selectedContextItem; }
            set
            {
                _selectedContextItem = value;

                // IsEnableExport changes only when the item is a group: a group of 0 units
                // disables export and a group of 1 or more enables it. For any other item the
                // previous value stays.
                var group = _selectedContextItem?.Data as UnitGroupViewModel;
                if (group != null)
                {
                    IsEnableExport = group.Count > 0;
                }

                // IsVisibleContextMenu is computed from SelectedContextItem, so the view must be
                // told to read it again.
                RaisePropertyChanged(nameof(IsVisibleContextMenu));
                RaisePropertyChanged(nameof(SelectedContextItem));
            }
        }

        private CheckableTreeItem _selectedItem;
        /// <summary>
        /// Choosing a tree item also picks the side panel. A unit item opens the unit settings
        /// view, and any other item's Data is cast to a group and opens the group view.
        /// </summary>
        public CheckableTreeItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // Selecting the same item again does nothing, so the side panel is not rebuilt.
                if (_selectedItem == value)
                {
                    return;
                }

                _selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));

                // Clearing the selection, for example after the last group is deleted, leaves the
                // current side panel as it is.
                if (_selectedItem == null)
                {
                    return;
                }

                var unit = _selectedItem.Data as UnitViewModel;
                if (unit != null)
                {
                    ShowUnitView(unit);
                    return;
                }

                // CanEditOrDeleteGroup reads SelectedItem, so the edit and delete buttons are
                // re-evaluated only when a group becomes selected.
                EditGroupCommand.RaiseCanExecuteChanged();
                DeleteGroupCommand.RaiseCanExecuteChanged();
                ShowGroupView((UnitGroupViewModel)_selectedItem.Data);
            }
        }

        /// <summary>
        /// The result has one entry per top-level tree item, in tree order, with null where Data is
        /// not a UnitGroupViewModel. Every caller skips those nulls.
        /// </summary>
        private UnitGroupViewModel[] GetGroups()
        {
            return CheckableTreeItems.Select(ti => ti?.Data as UnitGroupViewModel).ToArray();
        }

        private string _newGroupName;
        /// <summary>
        /// CanCreateGroup reads this name, so each change re-evaluates the create command.
        /// OnCreateGroup clears it after a group is added.
        /// </summary>
        public string NewGroupName
        {
            get { return _newGroupName; }
            set
            {
                _newGroupName = value;
                RaisePropertyChanged(UIPropertyNames.NEWGROUPNAME);
                CreateGroupCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// True only when the selected item holds a group that is not a server group, so server
        /// groups cannot be edited or deleted.
        /// </summary>
        public bool CanEditOrDeleteGroup()
        {
            if (SelectedItem == null)
            {
                return false;
            }

            var group = SelectedItem.Data as UnitGroupViewModel;
            if (group == null)
            {
                return false;
            }

            return !group.IsServerGroup;
        }

        private Control _subViewControl;
        /// <summary>
        /// Holds the control shown next to the tree, either a group view or the shared
        /// UnitSettingView. The Equals check stops a duplicate notice when the same view is set
        /// again.
        /// </summary>
        public Control SubViewControl
        {
            get { return _subViewControl; }
            set
            {
                if (Equals(_subViewControl, value))
                {
                    return;
                }

                _subViewControl = value;
                RaisePropertyChanged(nameof(SubViewControl));
            }
        }

        private string _searchText;
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (_searchText == value)
                {
                    return;
                }

                _searchText = value;               
                RaisePropertyChanged("SearchText");
            }
        }

        /// <summary>
        /// Read once in the constructor. Together with _isExtendedFunctionalityModeEnabled it
        /// decides whether the group context menu appears.
        /// </summary>
        private readonly bool _isAdmin;
        private readonly bool _isExtendedFunctionalityModeEnabled;
        /// <summary>
        /// Chooses the unit panel mode. When true, profiles are fetched and the unit can be edited;
        /// when false, the unit is shown read-only without profiles.
        /// </summary>
        private readonly bool _canEdit;

        /// <summary>
        /// The menu appears only for group items, and only for an admin or when the account has
        /// extended functionality mode enabled.
        /// </summary>
        public bool IsVisibleContextMenu
        {
            get
            {
                return SelectedContextItem?.Data is UnitGroupViewModel && (_isAdmin || _isExtendedFunctionalityModeEnabled);
            }
        }

        /// <summary>
        /// Backed by the private auto-property _isEnableExport at the end of the class.
        /// SelectedContextItem sets it.
        /// </summary>
        public bool IsEnableExport
        {
            get { return _isEnableExport; }
            set
            {
                _isEnableExport = value;
                RaisePropertyChanged(nameof(IsEnableExport));
            }
        }

        public DelegateCommand EditGroupCommand { get; }
        public DelegateCommand DeleteGroupCommand { get; }
        public DelegateCommand CreateGroupCommand { get; }
        /// <summary>
        /// Both export commands have no can-execute check. ExportSensorsSettings and
        /// ExportFilterOptions do their own checks on the group and its size.
        /// </summary>
        public DelegateCommand ExportSensorSettingsCommand { get; }
        public DelegateCommand ExportFilterOptionsCommand { get; }

        /// <summary>
        /// One settings view model per opened unit, keyed by the UnitViewModel. Reopening a unit
        /// reuses it, so unsaved edits and validity survive moving around the tree. GetEditedUnits,
        /// GetSaveableCustomData, the IsValid calculation and ApplyUnitProfilesUpsertion all read
        /// it.
        /// </summary>
        private readonly Dictionary<UnitViewModel, UnitSettingsViewModel> _unitSettings =
            new Dictionary<UnitViewModel, UnitSettingsViewModel>();

        /// <summary>
        /// Sets up the commands, empty collections and time zones. Groups and icons are loaded
        /// later through FillUnitGroups and ApplyIconSettings. The admin and account flags are read
        /// once here, so later session changes are not picked up.
        /// </summary>
        public UnitGroupsSettingViewModel(UnitGroupsSetting unitGroupSetting, bool canEdit)
            : base(unitGroupSetting)
        {
            _canEdit = canEdit;

            EditGroupCommand = new DelegateCommand(OnEditGroup, CanEditOrDeleteGroup);
            DeleteGroupCommand = new DelegateCommand(OnDeleteGroup, CanEditOrDeleteGroup);
            CreateGroupCommand = new DelegateCommand(OnCreateGroup, CanCreateGroup);

            ExportSensorSettingsCommand = new DelegateCommand(ExportSensorsSettings);
            ExportFilterOptionsCommand = new DelegateCommand(ExportFilterOptions);

            CheckableTreeItems = new ObservableCollection<CheckableTreeItem>();
            _unitIcons = new ObservableCollection<IconViewModel>();            
            _unitIconSets = new ObservableCollection<UnitIconSetViewModel>();
            // The time zone list is built once and shared by every UnitSettingsViewModel this
            // class creates.
            _availableTimeZones = GetAvailableTimeZones();

            // With no connection or no session, session is null and _isAdmin ends up false.
            var session = ScoutServerConnection.Instance?.CurrentSession;
            _isExtendedFunctionalityModeEnabled =
                ScopesModel.Instance.CurrentAccountInfo?.IsExtendedFunctionalityModeEnabled ?? false;
            _isAdmin = session != null && session.IsAdmin();
        }

        private readonly OlsonTimeZoneViewModel[] _availableTimeZones;
        /// <summary>
        /// Wraps each time zone from TimeZoneController and adds one more entry built from null, so
        /// 3 zones give 4 entries. If the controller or its list is missing, the result is an empty
        /// array without that extra entry.
        /// </summary>
        private OlsonTimeZoneViewModel[] GetAvailableTimeZones()
        {
            var timeZones = TimeZoneController.Instance?.GetTimeZones()?
                .Select(stz => new OlsonTimeZoneViewModel(stz)).ToList();

            timeZones?.Add(new OlsonTimeZoneViewModel(null));

            return timeZones?.ToArray() ?? new OlsonTimeZoneViewModel[0];
        }

        /// <summary>
        /// Whitespace-only names count as empty, so the command stays off for "   ".
        /// </summary>
        private bool CanCreateGroup()
        {
            return !string.IsNullOrWhiteSpace(NewGroupName);
        }

        /// <summary>
        /// Adds a local group. The name is checked for duplicates without regard to case or outer
        /// spaces, against non-server groups only. The new id is one below the smallest local int
        /// id. For example, local ids -1 and -3 give -4, and with no local groups the first id is
        /// -1.
        /// </summary>
        private void OnCreateGroup()
        {
            var name = NewGroupName;
            if (string.IsNullOrWhiteSpace(name))
            {
                return;
            }

            var groups = GetGroups();
            if (groups == null)
            {
                return;
            }

            // Lower-cased and trimmed so that "Trucks " and "trucks" are treated as the same name
            // when compared with each group's LoweredTrimmedName.
            string nameToCheck = name.ToLower().Trim();
            // Starts at 0, so the new id is always negative even when no local group exists.
            // GetUnitGroupsSettings saves only groups with negative ids.
            int minGroupIntId = 0;

            foreach (var group in groups)
            {
                // Server groups are skipped both for the id minimum and for the name check, so a
                // local group may share a server group's name.
                if (group == null || group.IsServerGroup)
                {
                    continue;
                }

                if (group.GroupIntId < minGroupIntId)
                {
                    minGroupIntId = group.GroupIntId;
                }

                if (group.LoweredTrimmedName == nameToCheck)
                {
                    DialogHelper.ShowAlertMessage(Resources.UnitsDictionary_GroupNameAlreadyExist);
                    return;
                }
            }

            // Clearing NewGroupName below also disables CreateGroupCommand through its setter.
            GroupsChanged = true;
            NewGroupName = string.Empty;

            int groupIntId = minGroupIntId - 1;

            // The stored name is the untrimmed input. Only the duplicate check used the trimmed,
            // lower-cased form.
            var groupModel = new UnitGroupViewModel(name, UnitGroupIdConverter.IntToGuid(groupIntId));
            // When this group's SelectedUnit changes, the unit settings panel for that unit opens.
            groupModel.PropertyChanged += GroupViewModelPropertyChanged;

            // A new group starts with no unit children. OnEditGroup fills them later.
            var groupItem = new CheckableTreeItem(groupModel.Name, groupModel, false);
            CheckableTreeItems.Add(groupItem);
            IsChanged = true;
            RaisePropertyChanged(nameof(CheckableTreeItems));
            CreateGroupCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Asks for confirmation first. The removal in the callback affects only the tree, and
        /// GetUnitGroupsSettings and GetIconsSettings pick the change up because they read the
        /// tree.
        /// </summary>
        private void OnDeleteGroup()
        {
            if (!(SelectedItem?.Data is UnitGroupViewModel))
            {
                return;
            }

            DialogHelper.ShowQuestion(
                Scout.Infrastructure.Client.Properties.Resources.DeleteConfirmationText,
                b =>
                {
                    // The callback's result is a nullable bool; only an explicit true deletes.
                    if (b != true)
                    {
                        return;
                    }

                    GroupsChanged = true;
                    IsChanged = true;

                    // SelectedItem is read when the user answers, so the item removed is whatever
                    // is selected at that moment.
                    CheckableTreeItems.Remove(SelectedItem);
                    // Selecting the first remaining item runs the SelectedItem setter, which shows
                    // its panel. An empty tree gives null and keeps the old panel.
                    SelectedItem = CheckableTreeItems.FirstOrDefault();
                },
                    MessageButtons.YesNo,
                    Scout.Infrastructure.Client.Properties.Resources.DeleteConfirmationTitle);
        }

        /// <summary>
        /// Opens the group editor. On confirmation the group is renamed, its units and tree
        /// children are rebuilt sorted by name, the chosen icon set is applied to each unit, and
        /// the group's UnitIconSetId and display text are updated.
        /// </summary>
        private void OnEditGroup()
        {
            var unitGroup = SelectedItem?.Data as UnitGroupViewModel;

            if (unitGroup?.Units == null)
            {
                return;
            }

            // Removing before adding keeps exactly one subscription, even when the same group is
            // edited many times.
            unitGroup.PropertyChanged -= GroupViewModelPropertyChanged;
            unitGroup.PropertyChanged += GroupViewModelPropertyChanged;
            // Any add or remove on the group's units marks the page changed, which includes the
            // Clear and Add calls in the callback below.
            unitGroup.Units.CollectionChanged -= UnitsCollectionChanged;
            unitGroup.Units.CollectionChanged += UnitsCollectionChanged;

            // The editor receives every group and the shared icon sets along with the group being
            // edited.
            var editor = new UnitGroupEditorViewModel(unitGroup, GetGroups(), UnitIconSets);

            DialogHelper.ShowWindow(new UnitGroupEditor { Model = editor }, editor, dialogResult =>
            {
                // Any missing answer or editor list drops the whole edit, and the group is left
                // unchanged.
                if (dialogResult != true || SelectedItem?.Items == null || editor.SelectedUnitIconSet == null ||
                    editor.UnitIconSets == null || editor.GroupUnits == null)
                {
                    return;
                }

                GroupsChanged = true;
                unitGroup.Name = editor.Name;
                // Clearing raises CollectionChanged, so IsChanged becomes true even if the same
                // units are added back.
                unitGroup.Units.Clear();

                var iconSetId = editor.SelectedUnitIconSet.Id;
                // The chosen set is looked up by id in the editor's list. If none matches, units
                // keep their current icon set, but UnitIconSetId is still set below.
                var groupIconSet = editor.UnitIconSets.FirstOrDefault(item => item != null && item.Id == iconSetId);

                // The tree children are rebuilt in the same name order as the group's Units, so
                // both stay in step.
                SelectedItem.Items.Clear();
                foreach (var u in editor.GroupUnits.OrderBy(unit => unit?.Name))
                {
                    if (u == null)
                    {
                        continue;
                    }

                    unitGroup.Units.Add(u);
                    if (groupIconSet != null)
                    {
                        // Assigns the set's underlying UnitIconSet to each unit. GetIconsSettings
                        // later reads this back through unit.UnitIconSet.Id.
                        u.UnitIconSet = groupIconSet.UnitIconSet;
                    }

                    var unitItem = new CheckableTreeItem(u.Name, u, false);
                    SelectedItem.Items.Add(unitItem);
                }

                // Expands the group so the rebuilt unit list is visible.
                SelectedItem.IsExpanded = true;
                unitGroup.UnitIconSetId = iconSetId;
                // Set after the name and units change, so the tree label matches the group's
                // updated DisplayName.
                SelectedItem.DisplayText = unitGroup.DisplayName;
            });
        }

        /// <summary>
        /// Writes a semicolon-separated text file with one row per sensor of every unit in the
        /// context group. Terminal profiles are fetched asynchronously, and three continuations
        /// handle success, faults, and resetting the busy flag. The outer catch covers only the
        /// synchronous steps, such as the dialog, deleting the file and starting the fetch.
        /// </summary>
        private void ExportSensorsSettings()
        {
            try
            {
                var group = _selectedContextItem?.Data as UnitGroupViewModel;
                if (group == null)
                {
                    return;
                }

                // A group of 3000 units is exported and one of 3001 is refused with a message.
                if (group.Count > 3000)
                {
                    DialogHelper.ShowMessage(Resources.UnitGroupsSettingView_ExportSensorsSettingsForbiden);
                    return;
                }

                SaveFileDialog dialog = new SaveFileDialog
                {
                    Filter = @"Text Files (.txt)|*.txt",
                    DefaultExt = @"txt",
                    FileName = Resources.UnitGroupsSettingView_ExportSensorSettingsFileName + group.Name + @".txt"
                };

                bool? result = dialog.ShowDialog();
                if (result.HasValue && result.Value)
                {
                    // IsBusy stays set until one of the continuations below clears it on the UI
                    // thread.
                    this.IsBusy = true;
                    // The old file is removed before fetching, so if the fetch fails no earlier
                    // export remains under that name.
                    if (File.Exists(dialog.FileName))
                    {
                        File.Delete(dialog.FileName);
                    }

                    string headerLine = string.Format("{0};{1};{2};{3};{4};{5};{6};{7};{8};{9};{10};{11};{12};{13};{14};{15};{16}",
                        Resources.UnitGroupsSettingView_UnitNameText,
                        Resources.UnitGroupsSettingView_TerminalSerialNumberText,
                        Resources.UnitGroupsSettingView_SensorNameText,
                        Resources.UnitGroupsSettingView_DevicePortText,
                        Resources.UnitGroupsSettingView_SensorNumberText,
                        Resources.UnitGroupsSettingView_SensorTypeText,
                        Resources.UnitGroupsSettingView_IsInvertedText,
                        Resources.UnitGroupsSettingView_IsEnabledText,
                        Resources.UnitGroupsSettingView_IsOverridenText,
                        Resources.UnitGroupsSettingView_CalibrationPointInputText,
                        Resources.UnitGroupsSettingView_CalibrationPointOutputText,
                        Resources.UnitGroupsSettingView_AggregateNameText,
                        Resources.UnitGroupsSettingView_AggregateTypeText,
                        Resources.UnitGroupsSettingView_AggregateDetailText,
                        Resources.UnitGroupsSettingView_BasicSensorTypeText,
                        Resources.UnitGroupsSettingView_BasicSensorNativeNumberText,
                        Resources.UnitGroupsSettingView_BasicSensorNameText,
                        Resources.UnitGroupsSettingView_BasicSensorDeviceEntryText);

                    var sensorSettingsText = new StringBuilder();
                    sensorSettingsText.AppendLine(headerLine);

                    // If UnitsModel.Instance is null, the task is null and the first ContinueWith
                    // below throws, so the outer catch clears IsBusy and shows the error message.
                    var taskTerminalProfile = UnitsModel.Instance?.GetTerminalProfilesAsync(group.Units.ToArray());
                    // The continuation runs on a worker thread, so the row building, the file
                    // write and the dialog are sent to the UI thread.
                    taskTerminalProfile.ContinueWith(x => Scout.Infrastructure.Client.Async.ThreadExtensions.BeginInvokeInUiThread(() =>
                        {
                            // Rows are ordered by unit name. Each fetched profile also replaces
                            // that unit's entry in _terminalProfilesCache, so a later ShowUnitView
                            // uses it without a new request.
                            foreach (var terminalProfile in x.Result.OrderBy(t => t.Key.Name))
                            {
                                _terminalProfilesCache[terminalProfile.Key.UnitId] = terminalProfile.Value;
                                if (terminalProfile.Value == null)
                                {
                                    continue;
                                }

                                sensorSettingsText.Append(GetSensorSettings(terminalProfile.Key, terminalProfile.Value));
                            }

                            // A write failure is only logged; the busy flag is cleared and the
                            // completion message still follows.
                            try
                            {
                                File.WriteAllText(dialog.FileName, sensorSettingsText.ToString(), Encoding.UTF8);
                            }
                            catch (Exception ex)
                            {
                                LogManager.DebugLog?.Error("Failed to write sensor settings to file. " + ex);
                            }

                            this.IsBusy = false;
                            DialogHelper.ShowMessage(Resources.UnitGroupsSettingView_ExportComplete);
                        }), TaskContinuationOptions.OnlyOnRanToCompletion);

                    // Only logs. Clearing the busy flag on failure is left to the next
                    // continuation.
                    taskTerminalProfile.ContinueWith(x => LogManager.DebugLog?.Error("Failed to export sensor settings. " + x.Exception),
                        TaskContinuationOptions.OnlyOnFaulted);

                    // NotOnRanToCompletion covers both faulted and cancelled tasks, so IsBusy is
                    // cleared whenever the success continuation does not run.
                    taskTerminalProfile.ContinueWith((x) => Scout.Infrastructure.Client.Async.ThreadExtensions.BeginInvokeInUiThread(() => this.IsBusy = false)
                    , TaskContinuationOptions.NotOnRanToCompletion);
                }
            }
            catch (Exception ex)
            {
                // IsBusy may already be true when the failure comes after it was set, so it is
                // cleared here.
                IsBusy = false;
                LogManager.DebugLog?.Error($"Failed to export group sensor settings. {ex} ");
                DialogHelper.ShowMessage(Resources.UnitGroupsSettingView_ErrorExport);
            }
        }

        /// <summary>
        /// Works like ExportSensorsSettings, but writes one CSV row of filter options per unit
        /// instead of one row per sensor. It uses the same 3000-unit limit, busy handling and cache
        /// update.
        /// </summary>
        private void ExportFilterOptions()
        {
            try
            {
                var group = _selectedContextItem?.Data as UnitGroupViewModel;
                if (group == null)
                {
                    return;
                }

                if (group.Count > 3000)
                {
                    DialogHelper.ShowMessage(Resources.UnitGroupsSettingView_ExportFilterOptionsForbiden);
                    return;
                }

                SaveFileDialog dialog = new SaveFileDialog
                {
                    Filter = @"Csv Files (.csv)|*.csv",
                    DefaultExt = @"csv",
                    FileName = Resources.UnitGroupsSettingView_ExportFilterOptionsFileName + group.Name + @".csv"
                };

                bool? result = dialog.ShowDialog();
                if (result.HasValue && result.Value)
                {
                    this.IsBusy = true;
                    if (File.Exists(dialog.FileName))
                    {
                        File.Delete(dialog.FileName);
                    }

                    // Thirteen columns, in the same order that GetFilterOptions writes the values.
                    string headerLine = string.Format("{0};{1};{2};{3};{4};{5};{6};{7};{8};{9};{10};{11};{12}",
                        Resources.UnitGroupsSettingView_UnitNameText, 
                        Resources.UnitGroupsSettingView_TerminalSerialNumberText,
                        Resources.UnitGroupsSettingView_MinSatellitesCountText, 
                        Resources.UnitGroupsSettingView_MinMovementMileageText,
                        Resources.UnitGroupsSettingView_MinMovementSpeedText, 
                        Resources.UnitGroupsSettingView_MaxMovementSpeedText,
                        Resources.UnitGroupsSettingView_MinParkingDurationText, 
                        Resources.UnitGroupsSettingView_MotorSensorAdjustmentText,
                        Resources.UnitGroupsSettingView_MinTralMileageText, 
                        Resources.UnitGroupsSettingView_MinBreakDurationVelocityText,
                        Resources.UnitGroupsSettingView_SmoothVelThresholdText, 
                        Resources.UnitGroupsSettingView_SmoothAccelThresholdText,
                        Resources.UnitGroupsSettingView_UseAltitudeText);

                    var filterOptionsText = new StringBuilder();
                    filterOptionsText.AppendLine(headerLine);

                    var taskTerminalProfile = UnitsModel.Instance?.GetTerminalProfilesAsync(group.Units.ToArray());
                    // Profiles are handled on the UI thread in unit name order, and units without
                    // a profile produce no row.
                    taskTerminalProfile.ContinueWith((x) => Scout.Infrastructure.Client.Async.ThreadExtensions.BeginInvokeInUiThread(() =>
                        {
                            foreach (var terminalProfile in x.Result.OrderBy(t => t.Key.Name))
                            {
                                // Refreshes the shared profile cache for each unit, including
                                // units that returned no profile.
                                _terminalProfilesCache[terminalProfile.Key.UnitId] = terminalProfile.Value;
                                if (terminalProfile.Value == null)
                                {
                                    continue;
                                }

                                filterOptionsText.Append(GetFilterOptions(terminalProfile.Key, terminalProfile.Value));
                            }

                            try
                            {
                                File.WriteAllText(dialog.FileName, filterOptionsText.ToString(), Encoding.UTF8);
                            }
                            catch (Exception ex)
                            {
                                LogManager.DebugLog?.Error("Failed to write filter options to file. " + ex);
                            }

                            this.IsBusy = false;
                            DialogHelper.ShowMessage(Resources.UnitGroupsSettingView_ExportComplete);
                        }), TaskContinuationOptions.OnlyOnRanToCompletion);

                    taskTerminalProfile.ContinueWith(x => LogManager.DebugLog?.Error("Failed to export filter options. " + x.Exception),
                        TaskContinuationOptions.OnlyOnFaulted);

                    taskTerminalProfile.ContinueWith((x) => Scout.Infrastructure.Client.Async.ThreadExtensions.BeginInvokeInUiThread(() => this.IsBusy = false)
                    , TaskContinuationOptions.NotOnRanToCompletion);

                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                LogManager.DebugLog?.Error($"Failed to export group filter options. {ex} ");
                DialogHelper.ShowMessage(Resources.UnitGroupsSettingView_ErrorExport);
            }
        }

        /// <summary>
        /// Builds one CSV row of a unit's filter options. The two mileage values are turned from
        /// kilometres into metres, so 0.5 becomes 500. Booleans are written as the localised true
        /// and false texts, and the row ends with a trailing semicolon before the newline.
        /// </summary>
        private string GetFilterOptions(UnitViewModel unit, TerminalProfileDto terminalProfile)
        {
            // StringBuilder.Append(double) formats with the current culture, so 1.5 is written as
            // "1,5" under a culture that uses a decimal comma.
            double minMovementMileage = terminalProfile.FilterOptions.MinMovementMileageKm * 1000;
            double minTralMileage = terminalProfile.FilterOptions.MinTralMileageKm * 1000;

            StringBuilder filterOptionLine = new StringBuilder();

            filterOptionLine.Append(unit.Name);
            filterOptionLine.Append(";");
            filterOptionLine.Append(unit.TerminalSerialId);
            filterOptionLine.Append(";");
            filterOptionLine.Append(terminalProfile.FilterOptions.MinSatelliteCount);
            filterOptionLine.Append(";");
            filterOptionLine.Append(minMovementMileage);
            filterOptionLine.Append(";");
            filterOptionLine.Append(terminalProfile.FilterOptions.MinMovementSpeedKmh);
            filterOptionLine.Append(";");
            filterOptionLine.Append(terminalProfile.FilterOptions.MaxMovementSpeedKmh);
            filterOptionLine.Append(";");
            filterOptionLine.Append(terminalProfile.FilterOptions.MinParkingDuration);
            filterOptionLine.Append(";");
            filterOptionLine.Append(terminalProfile.FilterOptions.MotorSensorAdjustment ? Resources.UnitGroupsSettingView_True : Resources.UnitGroupsSettingView_False);
            filterOptionLine.Append(";");
            filterOptionLine.Append(minTralMileage);
            filterOptionLine.Append(";");
            filterOptionLine.Append(terminalProfile.FilterOptions.MinBreakDuration);
            filterOptionLine.Append(";");
            filterOptionLine.Append(terminalProfile.FilterOptions.SmoothingVelocityThresholdKmh);
            filterOptionLine.Append(";");
            filterOptionLine.Append(terminalProfile.FilterOptions.SmoothingAccelerationThresholdKmhs);
            filterOptionLine.Append(";");
            filterOptionLine.Append(terminalProfile.FilterOptions.MileageUseAltitude ? Resources.UnitGroupsSettingView_True : Resources.UnitGroupsSettingView_False);
            filterOptionLine.Append(";");
            // AppendLine("") adds only the line break, which ends the row.
            filterOptionLine.AppendLine(""); 

            return filterOptionLine.ToString();
        }

        /// <summary>
        /// Builds the export rows for one unit: analog, then discrete, then digital, then logical
        /// sensors, one row per sensor. "-" fills columns that do not apply to a sensor kind. If
        /// the unit has no sensors at all, one fallback row is written instead.
        /// </summary>
        private string GetSensorSettings(UnitViewModel unit, TerminalProfileDto terminalProfile)
        {
            StringBuilder sensorLine = new StringBuilder();

            // Analog rows put "-" in the inverted and overridden columns. After the fixed columns,
            // each calibration point adds an input;output pair.
            var analogSensors = terminalProfile.SensorsSettings.GetAnalogSensors();
            foreach (var aSensor in analogSensors)
            {
                sensorLine.Append(unit.Name);
                sensorLine.Append(";");
                sensorLine.Append(unit.TerminalSerialId);
                sensorLine.Append(";");
                sensorLine.Append(aSensor.Name);
                sensorLine.Append(";");
                sensorLine.Append(aSensor.DeviceSensorInfo.SensorPort);
                sensorLine.Append(";");
                sensorLine.Append(aSensor.Number);
                sensorLine.Append(";");
                sensorLine.Append(aSensor.SensorType);
                sensorLine.Append(";");
                sensorLine.Append("-");
                sensorLine.Append(";");
                sensorLine.Append(aSensor.IsEnabled ? Resources.UnitGroupsSettingView_True : Resources.UnitGroupsSettingView_False);
                sensorLine.Append(";");
                sensorLine.Append("-");
                sensorLine.Append(";");
                
                // A missing calibration table adds no points. Three points add six fields, so
                // analog rows can differ in length.
                var sortedCalibrationPoints = aSensor.CalibrationTable?.SortedCalibrationPoints ?? new CalibrationPoint[0];
                foreach (var point in sortedCalibrationPoints)
                {
                    sensorLine.Append(point.InputValue);
                    sensorLine.Append(";");
                    sensorLine.Append(point.OutputValue);
                    sensorLine.Append(";");
                }

                sensorLine.AppendLine(""); 
            }
            
            // Discrete rows are the only ones that fill the inverted column, and they have no
            // calibration fields.
            var discreteSensors = terminalProfile.SensorsSettings.GetDiscreteSensors();
            foreach (var dSensor in discreteSensors)
            {
                sensorLine.Append(unit.Name);
                sensorLine.Append(";");
                sensorLine.Append(unit.TerminalSerialId);
                sensorLine.Append(";");
                sensorLine.Append(dSensor.Name);
                sensorLine.Append(";");
                sensorLine.Append(dSensor.DeviceSensorInfo.SensorPort);
                sensorLine.Append(";");
                sensorLine.Append(dSensor.Number);
                sensorLine.Append(";");
                sensorLine.Append(dSensor.SensorType);
                sensorLine.Append(";");
                sensorLine.Append(dSensor.IsInverted ? Resources.UnitGroupsSettingView_True : Resources.UnitGroupsSettingView_False);
                sensorLine.Append(";");
                sensorLine.Append(dSensor.IsEnabled ? Resources.UnitGroupsSettingView_True : Resources.UnitGroupsSettingView_False);
                sensorLine.Append(";");
                sensorLine.Append("-");
                sensorLine.Append(";");
                sensorLine.AppendLine("");
            }

            // Digital rows use the same layout as discrete rows, but with "-" in the inverted
            // column.
            var digitalSensors = terminalProfile.SensorsSettings.GetDigitalSensors();
            foreach (var digitalSensor in digitalSensors)
            {
                sensorLine.Append(unit.Name);
                sensorLine.Append(";");
                sensorLine.Append(unit.TerminalSerialId);
                sensorLine.Append(";");
                sensorLine.Append(digitalSensor.Name);
                sensorLine.Append(";");
                sensorLine.Append(digitalSensor.DeviceSensorInfo.SensorPort);
                sensorLine.Append(";");
                sensorLine.Append(digitalSensor.Number);
                sensorLine.Append(";");
                sensorLine.Append(digitalSensor.SensorType);
                sensorLine.Append(";");
                sensorLine.Append("-");
                sensorLine.Append(";");
                sensorLine.Append(digitalSensor.IsEnabled ? Resources.UnitGroupsSettingView_True : Resources.UnitGroupsSettingView_False);
                sensorLine.Append(";");
                sensorLine.Append("-");
                sensorLine.Append(";");
                sensorLine.AppendLine(""); 
            }

            // Logical rows have no name or port, marked with "-". Their enabled column is worked
            // out from the linked sensors, followed by at least six slots that describe linked
            // sensors.
            var logicalSensors = terminalProfile.SensorsSettings.GetLogicalSensors();
            foreach (var logicalSensor in logicalSensors)
            {
                sensorLine.Append(unit.Name);
                sensorLine.Append(";");
                sensorLine.Append(unit.TerminalSerialId);
                sensorLine.Append(";");
                sensorLine.Append("-");
                sensorLine.Append(";");
                sensorLine.Append("-");
                sensorLine.Append(";");
                sensorLine.Append(logicalSensor.Number);
                sensorLine.Append(";");
                sensorLine.Append(logicalSensor.SensorType);
                sensorLine.Append(";");
                sensorLine.Append("-");
                sensorLine.Append(";");

                // With no linked sensors both All calls return true. isEnabled is checked first,
                // so such a sensor is reported as true.
                bool isEnabled = logicalSensor.LinkedSensors.All(s => s != null && s.IsEnabled); 
                bool isDisabled = logicalSensor.LinkedSensors.All(s => s == null || !s.IsEnabled);
                if (isEnabled)
                {
                    sensorLine.Append(Resources.UnitGroupsSettingView_True);
                }
                else if (isDisabled)
                {
                    sensorLine.Append(Resources.UnitGroupsSettingView_False);
                }
                else
                {
                    sensorLine.Append(Resources.UnitGroupsSettingView_Combined);
                }
                sensorLine.Append(";");

                // Runs max(count, 6) times, so every logical row has at least six slots. A linked
                // sensor's slot writes three fields and an extra separator, and an unused slot
                // writes one ";". For 2 linked sensors: 2 filled slots, then 4 single separators.
                for (int i = 0; i < Math.Max(logicalSensor.LinkedSensors.Length, 6);
                    ++i)
                {
                    if (i < logicalSensor.LinkedSensors.Length)
                    {
                        var ss = logicalSensor.LinkedSensors[i];
                        // A linked sensor without a name is described by its type text, number and
                        // description. A named one, or a null entry, goes to the other branch.
                        if (ss != null && string.IsNullOrWhiteSpace(ss.Name))
                        {
                            sensorLine.Append(SensorTypeConverter.SensorTypeToString(ss.SensorType));
                            sensorLine.Append(";");
                            sensorLine.Append(ss?.Number);
                            sensorLine.Append(";");
                            sensorLine.Append(ss?.Description);
                            sensorLine.Append(";");
                        }
                        else
                        {
                            // For a null linked sensor the ?. operators append nothing, so its
                            // slot holds empty fields.
                            sensorLine.Append(ss?.SensorType);
                            sensorLine.Append(";");
                            sensorLine.Append(ss?.Name);
                            sensorLine.Append(";");
                            sensorLine.Append(ss?.Description);
                            sensorLine.Append(";");
                        }
                    }

                    sensorLine.Append(";");
                }

                sensorLine.AppendLine("");
            }

            // Empty only when none of the four sensor loops wrote a row.
            if (sensorLine.ToString() == string.Empty)
            {
                // The fallback row starts with the unit id, then the name, unlike the sensor rows,
                // which start with the name.
                sensorLine.Append(unit.UnitId);
                sensorLine.Append(";");
                sensorLine.Append(unit.Name);
                sensorLine.AppendLine(";");
            }

            return sensorLine.ToString();
        }

        /// <summary>
        /// Handler attached to groups created or edited in this view. It opens the unit panel when
        /// the group's SelectedUnit is set to a unit.
        /// </summary>
        private void GroupViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var groupViewModel = sender as UnitGroupViewModel;
            if (groupViewModel?.SelectedUnit == null)
            {
                return;
            }

            // Other property changes on the group are ignored.
            if (e != null && e.PropertyName == "SelectedUnit")
            {
                ShowUnitView(groupViewModel.SelectedUnit);
            }
        }

        /// <summary>
        /// Any change to a group's unit list marks the page changed.
        /// </summary>
        private void UnitsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IsChanged = true;
        }

        /// <summary>
        /// Loaded once, on the first ShowUnitView, and passed to every UnitSettingsViewModel
        /// created after that.
        /// </summary>
        private UnitTypeDto[] _unitTypes;

        /// <summary>
        /// Opens the settings panel for a unit. The first call fetches the unit types and then
        /// calls itself again. In edit mode it uses cached profiles when the terminal profile is
        /// cached; otherwise it fetches the terminal profile and then the unit profile, caches both
        /// and forces the panel to take the fresh terminal profile.
        /// </summary>
        private void ShowUnitView(UnitViewModel unit)
        {
            if (_unitTypes == null)
            {
                this.IsBusy = true;
                UnitsModel.Instance?.RequestUnitTypes( uTypes =>
                {
                    this.IsBusy = false;
                    // If no types come back, the busy flag is cleared and no panel is shown. The
                    // next selection tries again.
                    if (uTypes?.UnitTypes == null)
                    {
                        return;
                    }

                    _unitTypes = uTypes.UnitTypes;
                    if (_unitTypes != null)
                    {
                        ShowUnitView(unit);
                    }
                });

                return;
            }

            if (_canEdit)
            {
                int unitId = unit.UnitId;
                // A cached terminal profile skips both requests. The unit profile may not be
                // cached, and then null is passed. No forced update is needed because the cache
                // already holds the latest known profile.
                if (_terminalProfilesCache.TryGetValue(unitId, out var terminalProfile))
                {
                    _unitProfilesCache.TryGetValue(unitId, out var unitProfile);
                    OnProfilesAcquired(unit, terminalProfile, unitProfile, false);
                }
                else
                {
                    this.IsBusy = true;
                    // The two requests are chained, so IsBusy is cleared only after the unit
                    // profile arrives.
                    UnitsModel.Instance?.RequestTerminalProfile(unit, profile =>
                    {
                        _terminalProfilesCache[unitId] = profile;
                        UnitProfileModel.Instance?.GetUnitProfile(unitId, unitProfileDto =>
                        {
                            var unitProfile = CreateUnitProfileClientBusinessObject(unitProfileDto);
                            _unitProfilesCache[unitId] = unitProfile;

                            // true makes an already open view model take the newly fetched
                            // terminal profile.
                            OnProfilesAcquired(unit, profile, unitProfile, true);
                            this.IsBusy = false;
                        });
                    });
                }
            }
            else
            {
                // Without edit rights no profiles are fetched.
                LoadUnitViewInReadOnlyMode(unit);
            }
        }

        /// <summary>
        /// Always builds a new view model with no terminal or unit profile, replacing any cached
        /// one for this unit. The replaced instance is unsubscribed first, so its events no longer
        /// reach this class.
        /// </summary>
        private void LoadUnitViewInReadOnlyMode(UnitViewModel unit)
        {
            if (_unitSettings.ContainsKey(unit))
            {
                _unitSettings[unit].PropertyChanged -= UnitSettingsViewModelPropertyChanged;
            }

            _unitSettingsViewModel = new UnitSettingsViewModel(
                _availableTimeZones, 
                unit,
                null,
                null,
                UnitIconSets, 
                UnitIcons,
                _unitTypes,
                OnMassProfileApply);

            // Stored so that GetEditedUnits, GetSaveableCustomData and the IsValid calculation
            // include this unit.
            _unitSettings[unit] = _unitSettingsViewModel;

            // One UnitSettingView is created and reused, and only its Model is swapped between
            // units.
            if (_unitSettingView == null)
            {
                _unitSettingView = new UnitSettingView { Model = _unitSettingsViewModel };
            }
            else
            {
                _unitSettingView.Model = _unitSettingsViewModel;
            }

            // Removing before adding keeps a single subscription on this instance.
            _unitSettingsViewModel.PropertyChanged -= UnitSettingsViewModelPropertyChanged;
            _unitSettingsViewModel.PropertyChanged += UnitSettingsViewModelPropertyChanged;

            SubViewControl = _unitSettingView;
        }

        /// <summary>
        /// Terminal profiles the user changed, keyed by unit id and returned by
        /// GetEditedTerminalProfiles. The cache beside it holds the latest profile per unit from
        /// requests, exports and edits, so ShowUnitView can avoid a new request.
        /// </summary>
        private readonly Dictionary<int, TerminalProfileDto> _editedTerminalProfiles = new Dictionary<int, TerminalProfileDto>();
        private readonly Dictionary<int, TerminalProfileDto> _terminalProfilesCache = new Dictionary<int, TerminalProfileDto>();

        /// <summary>
        /// The view model shown now. UnitSettingsViewModelPropertyChanged acts on this field, not
        /// on the event sender.
        /// </summary>
        private UnitSettingsViewModel _unitSettingsViewModel;
        private UnitSettingView _unitSettingView;

        /// <summary>
        /// Passed to every UnitSettingsViewModel as the callback for mass profile updates.
        /// </summary>
        private void OnMassProfileApply(int[] unitIds)
        {
            // in case of massive terminal profile update some settings dialogs  can contain cached profiles, which are stale.
            // to select correct profiles, we forcibly cache new version of terminal profile and drop edited profile
            foreach (var unitId in unitIds)
            {
                _editedTerminalProfiles.Remove(unitId);
                _terminalProfilesCache.Remove(unitId);
            }
        }

        /// <summary>
        /// Shows the editable panel for a unit. An existing view model for the unit is reused, so
        /// its unsaved state is kept, and a new one is created only the first time. The forced
        /// update applies only when the profile was just fetched.
        /// </summary>
        private void OnProfilesAcquired(UnitViewModel unit, TerminalProfileDto terminalProfile,
            UnitProfileClientBusinessObject unitProfile, bool forceUpdateTerminalProfile)
        {
            // Reuse matters because this entry may hold edits that have not been saved yet.
            if (_unitSettings.ContainsKey(unit))
            {
                _unitSettingsViewModel = _unitSettings[unit];
                if (forceUpdateTerminalProfile)
                {
                    // silently update profile in case it was modified in another dialog
                    _unitSettingsViewModel?.SetTerminalProfileSilently(terminalProfile);
                }
            }
            else
            {
                _unitSettingsViewModel = new UnitSettingsViewModel(
                    _availableTimeZones,
                    unit,
                    terminalProfile,
                    unitProfile,
                    UnitIconSets,
                    UnitIcons,
                    _unitTypes,
                    OnMassProfileApply
                );

                _unitSettings[unit] = _unitSettingsViewModel;
            }
            // Removing before adding keeps a single subscription on a view model that is shown
            // again.
            _unitSettingsViewModel.PropertyChanged -= UnitSettingsViewModelPropertyChanged;
            _unitSettingsViewModel.PropertyChanged += UnitSettingsViewModelPropertyChanged;

            if (_unitSettingView == null)
            {
                _unitSettingView = new UnitSettingView { Model = _unitSettingsViewModel };
            }
            else
            {
                _unitSettingView.Model = _unitSettingsViewModel;
            }

            SubViewControl = _unitSettingView;
        }

        /// <summary>
        /// Passes unit panel changes up to the page. Group and display name changes mark the page
        /// changed. Validity and busy state are copied over. Profile edits are recorded both as
        /// edited and as the cached latest copy under the unit id.
        /// </summary>
        private void UnitSettingsViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Without a current view model there is no unit to record changes for.
            if (_unitSettingsViewModel == null || e == null)
            {
                return;
            }

            if (e.PropertyName == UIPropertyNames.UNITSETTINGS_UNITGROUPCHANGED)
            {
                IsChanged = true;
                GroupsChanged = true;
                return;
            }

            if (e.PropertyName == UIPropertyNames.UNITSETTINGS_DISPLAYNAMECHANGED)
            {
                IsChanged = true;
                return;
            }

            // The page is valid only when the current unit and every cached unit view model are
            // valid, so one invalid unit blocks the whole page.
            if (e.PropertyName == nameof(UnitSettingsViewModel.IsValid))
            {
                IsValid = _unitSettingsViewModel.IsValid &&
                          _unitSettings.All(p => p.Value != null && p.Value.IsValid);
                return;
            }

            if (e.PropertyName == nameof(UnitSettingsViewModel.IsBusy))
            {
                IsBusy = _unitSettingsViewModel.IsBusy;
                return;
            }

            // There is no return after this block, so the check below still runs. It cannot match
            // the same property name.
            if (e.PropertyName == UIPropertyNames.UNITSETTINGS_TERMINALPROFILECHANGED)
            {
                IsChanged = true;
                _unitSettings[_unitSettingsViewModel.Unit] = _unitSettingsViewModel;

                // Recorded in both maps: the edited map is saved later, and the cache makes the
                // next ShowUnitView show this edited version.
                _editedTerminalProfiles[_unitSettingsViewModel.Unit.UnitId] = _unitSettingsViewModel.TerminalProfile;
                _terminalProfilesCache[_unitSettingsViewModel.Unit.UnitId] = _unitSettingsViewModel.TerminalProfile;
            }

            // Unit profile edits follow the same rule as terminal profile edits, using the unit
            // profile dictionaries declared further down.
            if (e.PropertyName == UIPropertyNames.UNITSETTINGS_UNITPROFILECHANGED)
            {
                IsChanged = true;
                _unitSettings[_unitSettingsViewModel.Unit] = _unitSettingsViewModel;

                _editedUnitProfiles[_unitSettingsViewModel.Unit.UnitId] = _unitSettingsViewModel.UnitProfile;
                _unitProfilesCache[_unitSettingsViewModel.Unit.UnitId] = _unitSettingsViewModel.UnitProfile;
            }
        }

        /// <summary>
        /// A new UnitGroupView is built each time a group is selected. The unit view, by contrast,
        /// is reused.
        /// </summary>
        private void ShowGroupView(UnitGroupViewModel groupViewModel)
        {
            var unitGroupView = new UnitGroupView {Model = groupViewModel};
            SubViewControl = unitGroupView;
        }

        /// <summary>
        /// Replaces the tree with one item per non-null group, each with child items for its units.
        /// Every group gets a handler that selects the matching unit item when its SelectedUnit
        /// changes. settingParams can preselect one group, or one unit within it, as the tree is
        /// built.
        /// </summary>
        public void FillUnitGroups(UnitGroupViewModel[] unitGroupViewModels, UnitGroupsSettingParams settingParams = null)
        {
            // A null argument gives an empty tree instead of an error.
            unitGroupViewModels = unitGroupViewModels ?? new UnitGroupViewModel[0];
            var items = new List<CheckableTreeItem>(unitGroupViewModels.Length);

            foreach (var u in unitGroupViewModels)
            {
                if (u == null)
                {
                    continue;
                }

                // Group items show DisplayName, while OnCreateGroup uses the plain Name for new
                // groups.
                var groupCheckableItem = new CheckableTreeItem(u.DisplayName, u, false);
                foreach (var unit in u.Units ?? new ObservableCollection<UnitViewModel>())
                {
                    var unitCheckableItem = new CheckableTreeItem(unit.Name, unit, false);
                    groupCheckableItem.Items?.Add(unitCheckableItem);
                }

                items.Add(groupCheckableItem);

                UnitGroupViewModel unitGroup1 = u;
                // Setting the group's SelectedUnit selects the matching tree item, which through
                // the SelectedItem setter opens that unit's panel, and expands the group. This
                // handler is separate from GroupViewModelPropertyChanged.
                unitGroup1.PropertyChanged += (s, e) =>
                {
                    if (e != null && e.PropertyName == nameof(UnitGroupViewModel.SelectedUnit))
                    {
                        // If no child matches, unitItem stays null and the selection is cleared.
                        // If several match, the last one wins.
                        CheckableTreeItem unitItem = null;
                        foreach (var i in groupCheckableItem.Items ?? new ObservableCollection<CheckableTreeItem>())
                        {
                            var unit = i.Data as UnitViewModel;
                            if (unitGroup1.SelectedUnit != null && unit != null && unit.UnitId == unitGroup1.SelectedUnit.UnitId)
                            {
                                unitItem = i;
                            }
                        }
                        SelectedItem = unitItem;
                        groupCheckableItem.IsExpanded = true;
                    }
                };

                // Only the group named by settingParams.GroupId gets an initial selection.
                if (settingParams == null || settingParams.GroupId != u.Id)
                {
                    continue;
                }

                if (settingParams.UnitId != null)
                {
                    var unit = u.Units?.FirstOrDefault(u2 => u2 != null && u2.UnitId == settingParams.UnitId.Value);
                    if (unit != null)
                    {
                        // Goes through the handler above, so the unit item is selected and its
                        // panel opened.
                        u.SelectedUnit = unit;
                    }

                    continue;
                }

                // With no unit id in settingParams, the group itself is selected and its group
                // view shown.
                SelectedItem = groupCheckableItem;
            }

            // The collection is swapped only after the loop, so any selection made above points at
            // items that appear in the tree from this point.
            CheckableTreeItems = new ObservableCollection<CheckableTreeItem>(items);
            RaisePropertyChanged(nameof(CheckableTreeItems));
        }

        /// <summary>
        /// Lists the units whose cached settings view model reports changes and wraps a non-null
        /// unit. Units never opened in the panel are never included.
        /// </summary>
        public IList<UnitViewModel> GetEditedUnits()
        {
            var modifiedUnits = _unitSettings.Values.Where(usvm => usvm?.Unit.Unit != null 
                && usvm.IsChanged);

            var units = new List<UnitViewModel>();
            foreach (var usvm in modifiedUnits)
            {
                units.Add(usvm.Unit);
            }

            return units;
        }

        /// <summary>
        /// Collects custom data from every cached unit view model. A null result from a view model
        /// adds nothing.
        /// </summary>
        public CustomData[] GetSaveableCustomData()
        {
            var data = new List<CustomData>();
            foreach (var unitSettings in _unitSettings.Values)
            {
                if (unitSettings == null)
                {
                    continue;
                }

                var unitSettingsData = unitSettings.GetCustomData();
                foreach (var u in unitSettingsData ?? new CustomData[0])
                {
                    data.Add(u);
                }
            }

            return data.ToArray();
        }

        /// <summary>
        /// Same pattern as the terminal profile maps: the edited map is saved, and the cache lets
        /// ShowUnitView skip the unit profile request.
        /// </summary>
        private readonly Dictionary<int, UnitProfileClientBusinessObject> _editedUnitProfiles = new Dictionary<int, UnitProfileClientBusinessObject>();
        private readonly Dictionary<int, UnitProfileClientBusinessObject> _unitProfilesCache = new Dictionary<int, UnitProfileClientBusinessObject>();

        /// <summary>
        /// Null entries are dropped, so the result may be shorter than the edited map.
        /// </summary>
        internal TerminalProfileDto[] GetEditedTerminalProfiles()
        {
            return _editedTerminalProfiles.Values.Where(x => x != null).ToArray();
        }

        /// <summary>
        /// Turns each edited unit profile into a DTO through CreateUnitProfileDtoV1. The array is
        /// sized to the map's count, and i is the next free slot.
        /// </summary>
        internal UnitProfileDtoV1[] GetEditedUnitProfiles()
        {
            UnitProfileDtoV1[] result = new UnitProfileDtoV1[_editedUnitProfiles.Count];

            int i = 0;
            foreach (var kvp in _editedUnitProfiles)
            {
                if (kvp.Value == null)
                {
                    //Don't think this will ever happen, but just to avoid NPE later on.
                    continue;
                }

                //Convert into DTO:
                var unitProfileDto = CreateUnitProfileDtoV1(kvp.Value);
                result[i] = unitProfileDto;
                i++;
            }

            return result;
        }

        /// <summary>
        /// Lets each cached unit view model apply its own unit profile changes. Units that were
        /// never opened are not touched.
        /// </summary>
        internal void ApplyUnitProfilesUpsertion()
        {
            foreach (var kvp in _unitSettings)
            {
                kvp.Value?.ApplyUnitProfilesUpsertion();
            }
        }

        /// <summary>
        /// Adds the icons and icon sets to the shared collections. It appends, so it does not
        /// replace their contents. Default icons go first, then the setting's custom icons, then
        /// the default icon sets, then the user icon sets. Every set is built against a copy of the
        /// complete icon list, so the icons must be added before the sets.
        /// </summary>
        public void ApplyIconSettings(IconsSetting setting)
        {
            if (setting == null)
            {
                return;
            }

            // Marked as default, so GetIconsSettings can tell these apart from custom icons.
            var defaultIcons = UnitIconSetHelper.GetDefaultIcons()?.Select(icon => new IconViewModel(icon, true));

            foreach (var icon in defaultIcons ?? new List<IconViewModel>(0))
            {
                UnitIcons.Add(icon);
            }

            // A null entry in the setting stays null in UnitIcons. GetIconsSettings filters it out
            // when saving.
            var customIcons = setting.CustomIcons?.Select(icon => icon == null ? null : new IconViewModel(
                icon.Image,
                icon.Width,
                icon.Height));
            
            foreach (var icon in customIcons ?? new List<IconViewModel>(0))
            {
                UnitIcons.Add(icon);
            }

            // Each default set also receives its position i in the helper's list.
            var defaultIconSets = UnitIconSetHelper.GetDefaultIconSets()?
                .Select((iconSet, i) => new UnitIconSetViewModel(iconSet, i, UnitIcons.ToArray(),true));
            foreach (var i in defaultIconSets ?? new List<UnitIconSetViewModel>(0))
            {
                UnitIconSets.Add(i);
            }

            // User sets are marked non-default, so GetIconsSettings writes them back.
            var userIconSets = setting.UnitIconSets?.Select(s => new UnitIconSetViewModel(s, UnitIcons.ToArray(), false));
            foreach (var i in userIconSets ?? new List<UnitIconSetViewModel>(0))
            {
                UnitIconSets.Add(i);
            }
        }

        /// <summary>
        /// Turns a fetched unit profile DTO into the client object held in the unit profile maps,
        /// reading the logic rule profile and data through a domain view. A missing DTO gives null.
        /// </summary>
        private static UnitProfileClientBusinessObject CreateUnitProfileClientBusinessObject(UnitProfileDtoV1 unitProfileDto)
        {
            if (unitProfileDto == null)
            {
                return null;
            }

            int unitId = unitProfileDto.UnitId;
            var v = new DomainUnitProfileView(new DomainUnitProfile(unitProfileDto.UnitId, unitProfileDto.Properties));
            string logicRuleProfile = v.LogicRuleProfile;
            string data = v.Data;
            var unitProfileClientBO = new UnitProfileClientBusinessObject(unitId, logicRuleProfile, data);
            return unitProfileClientBO;
        }

        /// <summary>
        /// The reverse of CreateUnitProfileClientBusinessObject. The editor's Save builds the
        /// domain profile whose properties go into the DTO.
        /// </summary>
        private static UnitProfileDtoV1 CreateUnitProfileDtoV1(UnitProfileClientBusinessObject unitProfileClientBo)
        {
            int unitId = unitProfileClientBo.UnitId;
            var domainUnitProfile =
                new DomainUnitProfileEditor(unitId)
                {
                    LogicRuleProfile = unitProfileClientBo.LogicRuleProfile,
                    Data = unitProfileClientBo.Data
                }.Save();

            var unitProfileDtoV1 = new UnitProfileDtoV1(unitId, domainUnitProfile.Properties);
            return unitProfileDtoV1;
        }

        /// <summary>
        /// Backing store for IsEnableExport. It has no notification of its own; the public property
        /// raises it.
        /// </summary>
        private bool _isEnableExport
        {
            get; set;
        }
    }
}
