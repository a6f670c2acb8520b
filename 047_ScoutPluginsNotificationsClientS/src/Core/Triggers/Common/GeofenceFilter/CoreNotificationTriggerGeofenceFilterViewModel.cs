namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.GeofenceFilter
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Scout.Infrastructure;
    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Client.Async;
    using Scout.Infrastructure.Client.Controls.CheckableTree;
    using Scout.Plugins.Core.Client.GeoZones;
    using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
    using Scout.Plugins.Notifications.Client.Triggers;

    /// <summary>
    /// View model for geofence filter condition.
    /// </summary>
    public class CoreNotificationTriggerGeofenceFilterViewModel : ViewModelBase, INotificationTriggerViewPage
    {
        /// <summary>
        /// Holds the geofence items.
        /// </summary>
        private ObservableCollection<CheckableTreeItem> _geofenceItems;

        /// <summary>
        /// Holds all loaded (filtered) geofences.
        /// </summary>
        private List<CheckableTreeItem> _geofences;

        /// <summary>
        /// Holds the group items.
        /// </summary>
        private ObservableCollection<CheckableTreeItem> _groupItems;

        /// <summary>
        /// Holds all loaded (filtered) groups.
        /// </summary>
        private List<CheckableTreeItem> _groups;

        /// <summary>
        /// The selected geofence items.
        /// </summary>
        private CheckableTreeItem[] _selectedGeofenceItems;

        /// <summary>
        /// The selected group items.
        /// </summary>
        private CheckableTreeItem[] _selectedGroupItems;

        /// <summary>
        /// Holds the bool value whether "None" mode is selected.
        /// </summary>
        private bool _modeIsNone;

        /// <summary>
        /// Holds the bool value whether "Geofence inside" mode is selected.
        /// </summary>
        private bool _modeIsGeofenceInside;

        /// <summary>
        /// Holds the bool value whether "Geofence outside" mode is selected.
        /// </summary>
        private bool _modeIsGeofenceOutside;

        /// <summary>
        /// Holds the bool value whether "Group inside" mode is selected.
        /// </summary>
        private bool _modeIsGroupInside;

        /// <summary>
        /// Holds the bool value whether "Group outside" mode is selected.
        /// </summary>
        private bool _modeIsGroupOutside;

        /// <summary>
        /// Holds the initial condition.
        /// </summary>
        private readonly CoreNotificationTriggerGeofenceFilterCondition _initialCondition;

        /// <summary>
        /// Holds a bool value indicating whether to require at least one geofence or group to be selected.
        /// </summary>
        private readonly bool _requiredAtLeastOneSelected;

        /// <summary>
        /// Gets the search empty text for geofences.
        /// </summary>
        public string SearchGeofenceEmptyText
        {
            get
            {
                return Properties.Resources.CommonTrigger_GeofenceFilter_FilterGeofenceEmptyText;
            }
        }

        /// <summary>
        /// Gets the search empty text for groups.
        /// </summary>
        public string SearchGroupEmptyText
        {
            get
            {
                return Properties.Resources.CommonTrigger_GeofenceFilter_FilterGroupEmptyText;
            }
        }

        /// <summary>
        /// Gets the geofence items.
        /// </summary>
        public ObservableCollection<CheckableTreeItem> GeofenceItems
        {
            get
            {
                return this._geofenceItems;
            }

            private set
            {
                this._geofenceItems = value;
                RaisePropertyChanged(() => GeofenceItems);
            }
        }

        /// <summary>
        /// Gets the group items.
        /// </summary>
        public ObservableCollection<CheckableTreeItem> GroupItems
        {
            get
            {
                return this._groupItems;
            }

            private set
            {
                this._groupItems = value;
                RaisePropertyChanged(() => GroupItems);
            }
        }

        /// <summary>
        /// Gets or sets the selected geofence items.
        /// </summary>
        public CheckableTreeItem[] SelectedGeofenceItems
        {
            get
            {
                return this._selectedGeofenceItems;
            }

            set
            {
                this._selectedGeofenceItems = value;
                RaisePropertyChanged(() => SelectedGeofenceItems);

                // Passes the new count directly instead of letting Validate read the field. With a
                // null array the count is 0.
                Validate(selectedGeofenceCount: this._selectedGeofenceItems?.Length ?? 0);
            }
        }

        /// <summary>
        /// Gets or sets the selected group items.
        /// </summary>
        public CheckableTreeItem[] SelectedGroupItems
        {
            get
            {
                return this._selectedGroupItems;
            }

            set
            {
                this._selectedGroupItems = value;
                RaisePropertyChanged(() => SelectedGroupItems);

                Validate(selectedGroupCount: this._selectedGroupItems?.Length ?? 0);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the geofence selection is possible.
        /// </summary>
        public bool IsGeofenceSelectionEnabled
        {
            get
            {
                return ModeIsGeofenceInside || ModeIsGeofenceOutside;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the groups selection is possible.
        /// </summary>
        public bool IsGroupSelectionEnabled
        {
            get
            {
                return ModeIsGroupInside || ModeIsGroupOutside;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the "None" mode is selected.
        /// </summary>
        public bool ModeIsNone
        {
            get
            {
                return this._modeIsNone;
            }

            set
            {
                // Returns early when the value is unchanged, so clearing a radio button already
                // false raises nothing and does not re-validate.
                if (this._modeIsNone == value)
                {
                    return;
                }

                this._modeIsNone = value;
                RaisePropertyChanged(() => ModeIsNone);
                RaisePropertyChanged(() => IsGeofenceSelectionEnabled);
                RaisePropertyChanged(() => IsGroupSelectionEnabled);

                Validate();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the "Geofence inside" mode is selected.
        /// </summary>
        public bool ModeIsGeofenceInside
        {
            get
            {
                return this._modeIsGeofenceInside;
            }

            set
            {
                if (this._modeIsGeofenceInside == value)
                {
                    return;
                }

                this._modeIsGeofenceInside = value;
                RaisePropertyChanged(() => ModeIsGeofenceInside);
                RaisePropertyChanged(() => IsGeofenceSelectionEnabled);
                RaisePropertyChanged(() => IsGroupSelectionEnabled);

                // Loads the tree only the first time this mode is switched on. Later switches
                // reuse the loaded items and keep their check state.
                if (value && GeofenceItems == null)
                {
                    LoadGeofences();
                }

                Validate();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the "Geofence outside" mode is selected.
        /// </summary>
        public bool ModeIsGeofenceOutside
        {
            get
            {
                return this._modeIsGeofenceOutside;
            }

            set
            {
                if (this._modeIsGeofenceOutside == value)
                {
                    return;
                }

                this._modeIsGeofenceOutside = value;
                RaisePropertyChanged(() => ModeIsGeofenceOutside);
                RaisePropertyChanged(() => IsGeofenceSelectionEnabled);
                RaisePropertyChanged(() => IsGroupSelectionEnabled);

                if (value && GeofenceItems == null)
                {
                    LoadGeofences();
                }

                Validate();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the "Group inside" mode is selected.
        /// </summary>
        public bool ModeIsGroupInside
        {
            get
            {
                return this._modeIsGroupInside;
            }

            set
            {
                if (this._modeIsGroupInside == value)
                {
                    return;
                }

                this._modeIsGroupInside = value;
                RaisePropertyChanged(() => ModeIsGroupInside);
                RaisePropertyChanged(() => IsGeofenceSelectionEnabled);
                RaisePropertyChanged(() => IsGroupSelectionEnabled);

                if (value && GroupItems == null)
                {
                    LoadGroups();
                }

                Validate();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the "Group outside" mode is selected.
        /// </summary>
        public bool ModeIsGroupOutside
        {
            get
            {
                return this._modeIsGroupOutside;
            }

            set
            {
                if (this._modeIsGroupOutside == value)
                {
                    return;
                }

                this._modeIsGroupOutside = value;
                RaisePropertyChanged(() => ModeIsGroupOutside);
                RaisePropertyChanged(() => IsGeofenceSelectionEnabled);
                RaisePropertyChanged(() => IsGroupSelectionEnabled);

                if (value && GroupItems == null)
                {
                    LoadGroups();
                }

                Validate();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the "Geofence outside" mode and "Group outside" mode can be selected.
        /// </summary>
        public bool IsModeAvailable { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CoreNotificationTriggerGeofenceFilterViewModel"/> class.
        /// </summary>
        /// <param name="initialCondition">Initialization values. Can be null.</param>
        /// <param name="isOnlyInside">Value indicating if only inside modes are available.</param>
        /// <param name="requiredAtLeastOneSelected">Indicating whether at least one geofence or group is required to be selected.</param>
        public CoreNotificationTriggerGeofenceFilterViewModel(CoreNotificationTriggerGeofenceFilterCondition initialCondition, bool isOnlyInside, bool requiredAtLeastOneSelected)
        {
            this._initialCondition = initialCondition;
            this._requiredAtLeastOneSelected = requiredAtLeastOneSelected;

            // Outside modes are offered only when not restricted to inside; the flag has no effect
            // on which initial mode is accepted.
            this.IsModeAvailable = !isOnlyInside;

            // A null condition starts in None mode. Only the backing fields are set, so no loads
            // start and no validation runs until Init.
            switch (initialCondition?.Mode ?? CoreNotificationTriggerGeofenceFilterConditionMode.None)
            {
                case CoreNotificationTriggerGeofenceFilterConditionMode.None:
                    this._modeIsNone = true;
                    break;

                case CoreNotificationTriggerGeofenceFilterConditionMode.InsideGeofence:
                    this._modeIsGeofenceInside = true;
                    break;

                case CoreNotificationTriggerGeofenceFilterConditionMode.OutsideGeofence:
                    this._modeIsGeofenceOutside = true;
                    break;

                case CoreNotificationTriggerGeofenceFilterConditionMode.InsideGroup:
                    this._modeIsGroupInside = true;
                    break;

                case CoreNotificationTriggerGeofenceFilterConditionMode.OutsideGroup:
                    this._modeIsGroupOutside = true;
                    break;
            }
        }

        /// <summary>
        /// Gets actual condition for selected geofences.
        /// </summary>
        /// <returns>Condition for selected geofences.</returns>
        public CoreNotificationTriggerGeofenceFilterCondition GetGeofencesCondition()
        {
            // Due to initialization, these should always be loaded if selected.
            var mode = CoreNotificationTriggerGeofenceFilterConditionMode.None;
            // Walks the modes in a fixed order, so if more than one flag were set the last one
            // wins: group modes override geofence modes, and outside overrides inside.
            List<CheckableTreeItem> loadedObjects = null;
            if (ModeIsGeofenceInside)
            {
                mode = CoreNotificationTriggerGeofenceFilterConditionMode.InsideGeofence;
                loadedObjects = this._geofences;
            }

            if (ModeIsGeofenceOutside)
            {
                mode = CoreNotificationTriggerGeofenceFilterConditionMode.OutsideGeofence;
                loadedObjects = this._geofences;
            }

            if (ModeIsGroupInside)
            {
                mode = CoreNotificationTriggerGeofenceFilterConditionMode.InsideGroup;
                loadedObjects = this._groups;
            }

            if (ModeIsGroupOutside)
            {
                mode = CoreNotificationTriggerGeofenceFilterConditionMode.OutsideGroup;
                loadedObjects = this._groups;
            }

            // When nothing was loaded, the condition still carries the chosen mode but an empty id
            // set, so saving never throws even if the tree never loaded.
            if (loadedObjects == null || loadedObjects.Count == 0) // Due to initialization, this should not be null here.
            {
                return new CoreNotificationTriggerGeofenceFilterCondition(mode, new ReadOnlySet<int>());
            }

            var geoZoneIds = new List<int>();
            // The geofence list is flat, holding leaf items only and never the group nodes, so
            // only geofence ids are collected here; a group node's check state is not read.
            if (ModeIsGeofenceInside || ModeIsGeofenceOutside)
            {
                foreach (var geofence in loadedObjects)
                {
                    // IsChecked is a nullable bool; only a definite true counts, so null (partly
                    // checked) is skipped.
                    if (geofence.IsChecked == true)
                    {
                        var geoZone = geofence.Data as GeoZoneViewModel;
                        if (geoZone != null)
                        {
                            geoZoneIds.Add(geoZone.GeozoneId);
                        }
                    }
                }
            }

            // In group modes the ids added are group ids, not geofence ids; the condition's
            // meaning depends on the mode stored with them.
            if (ModeIsGroupInside || ModeIsGroupOutside)
            {
                foreach (var group in loadedObjects)
                {
                    if (group.IsChecked == true)
                    {
                        var geoZoneGroup = group.Data as GeoZoneGroupViewModel;
                        if (geoZoneGroup != null)
                        {
                            geoZoneIds.Add(geoZoneGroup.GroupId);
                        }
                    }
                }
            }

            return new CoreNotificationTriggerGeofenceFilterCondition(mode, new ReadOnlySet<int>(geoZoneIds));
        }

        /// <summary>
        /// Initialization.
        /// </summary>
        public void Init()
        {
            // The page stays invalid while a load is running; the load callback sets it valid
            // again and then re-validates.
            IsValid = false;

            // Only one tree is loaded here. The constructor sets exactly one mode flag, so at most
            // one branch can apply.
            if (IsGeofenceSelectionEnabled && GeofenceItems == null)
            {
                LoadGeofences();
            }
            else if (IsGroupSelectionEnabled && GroupItems == null)
            {
                LoadGroups();
            }
            else
            {
                // Nothing needs loading (None mode, or items already present), so the page is
                // valid at once. Validate is not called, so the at-least-one rule is not checked
                // until the selection or mode changes.
                IsValid = true;
            }

            // The constructor sets the backing fields directly without raising change events, so
            // bindings learn the initial enabled state only here.
            RaisePropertyChanged(() => IsGeofenceSelectionEnabled);
            RaisePropertyChanged(() => IsGroupSelectionEnabled);
        }

        /// <summary>
        /// Validates actual selection.
        /// </summary>
        /// <param name="selectedGeofenceCount">Can be <c>null</c> to split from selection. Used because the selection event can be raised before the UI is completely set.</param>
        /// <param name="selectedGroupCount">Can be <c>null</c> to split from selection. Used because the selection event can be raised before the UI is completely set.</param>
        private void Validate(int? selectedGeofenceCount = null, int? selectedGroupCount = null)
        {
            // If several flags were true at once, the group count would override the geofence
            // count below, and the error text would still name geofences.
            bool validateFences = ModeIsGeofenceInside || ModeIsGeofenceOutside;
            bool validateGroups = ModeIsGroupInside || ModeIsGroupOutside;

            // A count passed by the caller comes from the event that triggered validation. This is
            // used because that event can fire before the bound selection field is updated.
            if (selectedGeofenceCount == null && validateFences)
            {
                selectedGeofenceCount = this._selectedGeofenceItems?.Length;
            }

            if (selectedGroupCount == null && validateGroups)
            {
                selectedGroupCount = this._selectedGroupItems?.Length;
            }

            // Starts at 0 so that None mode counts as nothing selected; ModeIsNone bypasses the
            // check below anyway.
            int? count = 0;
            if (validateFences)
            {
                count = selectedGeofenceCount;
            }

            if (validateGroups)
            {
                count = selectedGroupCount;
            }

            // A null count (selection never set) compares as not greater than 0, so it fails when
            // a selection is required. Example: required, 0 ticked -> invalid; not required ->
            // always valid.
            bool selectionIsOk = !this._requiredAtLeastOneSelected || (count > 0);

            if (!ModeIsNone && !selectionIsOk)
            {
                IsValid = false;
                ValidationText = validateFences
                    ? Properties.Resources.CommonTrigger_GeofenceFilter_NoGeofencesErrorText
                    : Properties.Resources.CommonTrigger_GeofenceFilter_NoGroupsErrorText;
                return;
            }

            IsValid = true;
            ValidationText = string.Empty;
        }

        /// <summary>
        /// Loads groups.
        /// </summary>
        private void LoadGroups()
        {
            // Marked invalid and busy until the response arrives. If GeoZonesModel.Instance is
            // null, the callback never runs and the page stays busy and invalid.
            IsValid = false;
            IsBusy = true;

            GeoZonesModel.Instance?.RequestGeoGroups((groupsResponse) =>
            {
                IsBusy = false;
                IsValid = true;

                // A null response is treated as an empty list, so the tree becomes empty rather
                // than staying unloaded.
                var groups = groupsResponse?.Groups ?? new GeoZoneGroupViewModel[0];

                var groupItems = new List<CheckableTreeItem>(groups.Length);
                var initialCondition = this._initialCondition?.Ids ?? new ReadOnlySet<int>();
                var selectedGroupIds = new HashSet<int>();
                // Ids from the initial condition are only applied when that condition was a group
                // mode; geofence ids must not tick groups that happen to share a number.
                if (this._initialCondition != null
                    && (this._initialCondition.Mode == CoreNotificationTriggerGeofenceFilterConditionMode.InsideGroup || this._initialCondition.Mode == CoreNotificationTriggerGeofenceFilterConditionMode.OutsideGroup))
                {
                    foreach (var id in initialCondition)
                    {
                        if (id > 0)
                        {
                            selectedGroupIds.Add(id); // Group 0 "Ungrouped" may not be selected.
                        }
                    }
                }

                // Items are collected first and checked only after every item is built. All get
                // checked together rather than as each one is created.
                var filteredSelectedGroups = new List<CheckableTreeItem>(selectedGroupIds.Count);
                foreach (var group in groups)
                {
                    var item = new CheckableTreeItem(group.Name, group)
                    {
                        IsChecked = false
                    };

                    if (selectedGroupIds.Contains(group.GroupId))
                    {
                        filteredSelectedGroups.Add(item);
                    }

                    groupItems.Add(item);
                }

                foreach (var item in filteredSelectedGroups)
                {
                    item.IsChecked = true;
                }

                this._groups = groupItems;
                GroupItems = new ObservableCollection<CheckableTreeItem>(groupItems);
                // Validates with the number of ids requested from the initial condition, not the
                // number actually found. Ids with no matching group still count toward the
                // minimum.
                Validate(selectedGroupCount: selectedGroupIds.Count); // This sets the validation text properly if necessary.
            });
        }

        /// <summary>
        /// Loads geofences.
        /// </summary>
        private void LoadGeofences()
        {
            IsValid = false;
            IsBusy = true;

            // If there is no model, the method returns after setting busy and invalid, and nothing
            // resets them.
            var loader = GeoZonesModel.Instance;
            if (loader == null)
            {
                return;
            }

            // The continuation runs on the UI thread, because OnGeofenceGroupsLoaded updates bound
            // collections and properties.
            loader.RequestMassGroupGeofences().ContinueWithUi(OnGeofenceGroupsLoaded);
        }
        /// <summary>
        /// Gets the validation text.
        /// </summary>
        string INotificationTriggerViewPage.ValidationText
        {
            get
            {
                return ValidationText;
            }
        }

        /// <summary>
        /// Event raised when IsValid has changed.
        /// </summary>
        event EventHandler INotificationTriggerViewPage.IsValidChanged
        {
            add { IsValidChanged += value; }
            remove { IsValidChanged -= value; }
        }

        /// <summary>
        /// Event raised when ValidationText has changed.
        /// </summary>
        event EventHandler INotificationTriggerViewPage.ValidationTextChanged
        {
            add { ValidationTextChanged += value; }
            remove { ValidationTextChanged -= value; }
        }

        /// <summary>
        /// Event raised when IsBusy has changed.
        /// </summary>
        event EventHandler INotificationTriggerViewPage.IsBusyChanged
        {
            add { IsBusyChanged += value; }
            remove { IsBusyChanged -= value; }
        }

        /// <summary>
        /// Event raised when IsValidChanged, ValidationTextChanged, or IsBusyChanged is raised.
        /// </summary>
        event EventHandler INotificationTriggerViewPage.Changed
        {
            add { Changed += value; }
            remove { Changed -= value; }
        }

        /// <summary>
        /// Builds the geofence tree from the loaded groups.
        /// </summary>
        /// <param name="groups">The loaded groups with their geofences.</param>
        private void OnGeofenceGroupsLoaded(GeoZoneGroupViewModel[] groups)
        {
            IsBusy = false;
            IsValid = true;

            // On a null result the page becomes valid and idle but GeofenceItems stays null, so
            // switching the mode again will retry the load.
            if (groups == null)
            {
                return;
            }

            var groupItems = new List<CheckableTreeItem>(groups.Length);
            var initialCondition = this._initialCondition?.Ids ?? new ReadOnlySet<int>();
            var selectedGeofenceIds = new HashSet<int>();
            if (this._initialCondition != null
                && (this._initialCondition.Mode == CoreNotificationTriggerGeofenceFilterConditionMode.InsideGeofence || this._initialCondition.Mode == CoreNotificationTriggerGeofenceFilterConditionMode.OutsideGeofence))
            {
                foreach (var id in initialCondition)
                {
                    if (id > 0)
                    {
                        selectedGeofenceIds.Add(id);
                    }
                }
            }

            // Capacity guesses about ten geofences per group; this only sizes the list and does
            // not limit it.
            var geofenceItems = new List<CheckableTreeItem>(groups.Length * 10);
            var filteredSelectedGeofences = new List<CheckableTreeItem>(selectedGeofenceIds.Count);
            foreach (var group in groups)
            {
                // Groups with no geofences are left out of the tree entirely, so an empty group
                // can never be ticked.
                if (group?.Geozones == null || group.Geozones.Count == 0)
                {
                    continue;
                }

                var groupItem = new CheckableTreeItem(group.Name, group);
                foreach (var geofence in group.Geozones)
                {
                    if (geofence == null)
                    {
                        continue;
                    }

                    var item = new CheckableTreeItem(geofence.Name, geofence)
                    {
                        IsChecked = false
                    };

                    if (selectedGeofenceIds.Contains(geofence.GeozoneId))
                    {
                        filteredSelectedGeofences.Add(item);
                    }

                    // Each geofence goes both under its group node in the tree and into the flat
                    // list that GetGeofencesCondition reads ids from.
                    groupItem.Items?.Add(item);
                    geofenceItems.Add(item);
                }

                groupItems.Add(groupItem);
            }

            foreach (var item in filteredSelectedGeofences)
            {
                item.IsChecked = true;
            }

            this._geofences = geofenceItems;
            // The tree is bound to group nodes with their geofence children, while _geofences
            // keeps only the leaves.
            GeofenceItems = new ObservableCollection<CheckableTreeItem>(groupItems);
            // As with groups, the count is the number of requested ids, including ids that matched
            // no geofence.
            Validate(selectedGeofenceCount: selectedGeofenceIds.Count); // This sets the validation text properly if necessary.
        }
    }
}
