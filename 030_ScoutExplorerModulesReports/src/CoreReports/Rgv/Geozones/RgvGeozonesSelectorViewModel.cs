/*
 * A dialog view model that lets the user move geozones between an available tree and a selection
 * tree. The constructor builds both trees from the settings and wires their change events, and the
 * Add and Remove commands then shift zones from one tree to the other one at a time. When either
 * tree reports an IsSelected change, the matching command's enabled state and button image are
 * refreshed. Apply and Cancel raise Completed with true or false, and callers read the result
 * through GetSelectedGeoZones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.GeoZones;
using Scout.Plugins.Core.Client.GeoZones.GeoZonesTree;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rgv.Geozones
{
    public class RgvGeozonesSelectorViewModel : ViewModelBase, IDialog
    {
        GeoZonesTreeViewModel _availableTree;
        GeoZonesTreeViewModel _selectionTree;
        bool _isEditable;

        public GeoZonesTreeViewModel AvailableTree
        {
            get => _availableTree;
            private set => _availableTree = value;
        }

        public GeoZonesTreeViewModel SelectionTree
        {
            get => _selectionTree;
            private set => _selectionTree = value;
        }

        public bool IsEditable
        {
            get => _isEditable;
            private set => _isEditable = value;
        }

        public RgvGeozonesSelectorViewModel(RgvGeoZonesSelectorSettings settings)
        {
            _addEnabledImageUri = new Uri(@"/Scout.Explorer.Modules.Reports;component/source/coreReports/rgv/geozones/resources/add.png", UriKind.Relative);
            _addDisabledImageUri = new Uri(@"/Scout.Explorer.Modules.Reports;component/source/coreReports/rgv/geozones/resources/addinactive.png", UriKind.Relative);
            _removeEnabledImageUri = new Uri(@"/Scout.Explorer.Modules.Reports;component/source/coreReports/rgv/geozones/resources/remove.png", UriKind.Relative);
            _removeDisabledImageUri = new Uri(@"/Scout.Explorer.Modules.Reports;component/source/coreReports/rgv/geozones/resources/removeinactive.png", UriKind.Relative);

            // With null settings everything below is skipped, so the trees, commands and header
            // and footer settings stay null and IsEditable stays false.
            if (settings == null)
            {
                return;
            }

            IsEditable = settings.IsEditable;

            // Groups with nothing left to pick are dropped. For example, a group holding 5 zones
            // with all 5 already selected is dropped, while one with 3 of 5 selected stays.
            var availableGroups = settings.Groups.Where(group => !CheckGroupIsEmpty(group, settings.Selection)).ToArray();
            // Every zone in the current selection, flattened across its groups, goes to the
            // available tree's constructor together with the groups.
            var availableGeozones = settings.Selection.SelectMany(group => group.Geozones).ToArray();
            AvailableTree = new GeoZonesTreeViewModel(availableGroups, availableGeozones, true, false);
            AvailableTree.PropertyChanged += OnAvailableTreePropertyChanged;

            // The selection tree starts from the settings' selection with an empty second zone
            // array.
            SelectionTree = new GeoZonesTreeViewModel(settings.Selection, new GeoZoneViewModel[0], false, settings.IsTimeInZoneSettingVisible);
            SelectionTree.PropertyChanged += OnSelectionTreePropertyChanged;

            // The commands are created after both trees because their CanExecute checks read
            // AvailableTree and SelectionTree.
            AddZonesCommand = new DelegateCommand(AddZones, CanAddZones);
            RemoveZonesCommand = new DelegateCommand(RemoveZones, CanRemoveZones);
            ApplyCommand = new DelegateCommand(Apply);
            CancelCommand = new DelegateCommand(Cancel);

            _headerSettings = new DialogHeaderSettings(Properties.Resources.GeoZonesSelector_Title);
            // GetButtons reads IsEditable and ApplyCommand, so it must run after both are assigned
            // above.
            _footerSettings = new DialogFooterSettings(GetButtons());
        }

        /// <summary>
        /// Returns true when the group has no zones left to offer: it is null, has no zones, or its
        /// selected counterpart (matched by GroupId) already holds at least GeozoneCount zones. A
        /// group absent from the selection is never empty unless it has no zones.
        /// </summary>
        bool CheckGroupIsEmpty(GeoZoneGroupViewModel group, IEnumerable<GeoZoneGroupViewModel> selection)
        {
            if (group == null)
            {
                return true;
            }

            if (group.GeozoneCount == 0)
            {
                return true;
            }

            var selectedGroup = selection.FirstOrDefault(g => g.GroupId == group.GroupId);
            if (selectedGroup == null)
            {
                return false;
            }

            return selectedGroup.Geozones.Count >= group.GeozoneCount;
        }

        IEnumerable<DialogButton> GetButtons()
        {
            var result = new List<DialogButton>();
            // The apply button only appears when editing is allowed, while cancel is always
            // present.
            if (IsEditable)
            {
                var okButton = DialogButton.CreateApplyButton(ApplyCommand, false);
                okButton.Width = 90;
                result.Add(okButton);
            }

            result.Add(DialogButton.CreateCancelButton(CancelCommand, false));

            return result;
        }

        /// <summary>
        /// Reads the live selection tree, so it reflects every Add and Remove made so far, whether
        /// or not Apply was pressed.
        /// </summary>
        public GeoZonesTreeItemViewModel[] GetSelectedGeoZones()
        {
            return SelectionTree.GetAllGeoZones().ToArray();
        }

        #region AddRemoveZones

        public DelegateCommand AddZonesCommand { get; private set; }

        public DelegateCommand RemoveZonesCommand { get; private set; }


        bool CanAddZones()
        {
            // Adding needs edit rights and a selection in the available tree.
            return IsEditable && AvailableTree.IsSelected;
        }

        void AddZones()
        {
            // Each selected zone is taken out of the available tree and put into the selection
            // tree. Entries with no zone are skipped.
            foreach (var selectedZone in AvailableTree.GetSelectedGeoZones())
            {
                if (selectedZone == null || selectedZone.Zone == null)
                    continue;
                AvailableTree.RemoveGeoZone(selectedZone.Zone);
                SelectionTree.AddGeoZone(selectedZone.Zone);
            }
        }


        readonly Uri _addEnabledImageUri;
        readonly Uri _addDisabledImageUri;

        public Uri AddImageUri
        {
            get
            {
                // Recomputed on every read, and the view is told to re-read it by
                // OnAvailableTreePropertyChanged.
                return !CanAddZones() ? _addDisabledImageUri : _addEnabledImageUri;
            }
        }

        bool CanRemoveZones()
        {
            return IsEditable && SelectionTree.IsSelected;
        }

        void RemoveZones()
        {
            // Mirror of AddZones: each selected zone goes back from the selection tree to the
            // available tree.
            foreach (var selectedZone in SelectionTree.GetSelectedGeoZones())
            {
                if (selectedZone == null || selectedZone.Zone == null)
                    continue;

                SelectionTree.RemoveGeoZone(selectedZone.Zone);
                AvailableTree.AddGeoZone(selectedZone.Zone);
            }
        }

        readonly Uri _removeEnabledImageUri;
        readonly Uri _removeDisabledImageUri;

        public Uri RemoveImageUri
        {
            get
            {
                return !CanRemoveZones() ? _removeDisabledImageUri : _removeEnabledImageUri;
            }
        }

        void OnSelectionTreePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsSelected changes matter, because they are the only input to CanRemoveZones
            // that varies after construction.
            if (e.PropertyName == "IsSelected")
            {
                RemoveZonesCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged("RemoveImageUri");
            }
        }

        void OnAvailableTreePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Refreshes both the command's enabled state and the image, since the image getter
            // calls CanAddZones itself.
            if (e.PropertyName == "IsSelected")
            {
                AddZonesCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged("AddImageUri");
            }
        }

        #endregion

        #region IDialog

        public event EventHandler<DialogResultEventArgs> Completed;

        public DelegateCommand ApplyCommand { get; private set; }

        public DelegateCommand CancelCommand { get; private set; }

        void Apply()
        {
            // With no subscriber the result is dropped. True marks the dialog as applied, and
            // Cancel below sends false.
            if (Completed != null)
            {
                Completed(this, new DialogResultEventArgs(true));
            }
        }

        void Cancel()
        {
            if (Completed != null)
            {
                Completed(this, new DialogResultEventArgs(false));
            }
        }

        readonly DialogHeaderSettings _headerSettings;
        public DialogHeaderSettings HeaderSettings
        {
            get
            {
                return _headerSettings;
            }
        }

        readonly DialogFooterSettings _footerSettings;
        public DialogFooterSettings FooterSettings
        {
            get
            {
                return _footerSettings;
            }
        }

        #endregion
    }

    /// <summary>
    /// Carries an array of geozone tree items. The constructor stores the reference it is given
    /// without copying it.
    /// </summary>
    public class RgvGeoZoneEventArgs : EventArgs
    {
        readonly GeoZonesTreeItemViewModel[] _geoZones;
        public RgvGeoZoneEventArgs(GeoZonesTreeItemViewModel[] geoZones)
        {
            _geoZones = geoZones;
        }

        public GeoZonesTreeItemViewModel[] GeoZones
        {
            get { return _geoZones; }
        }
    }
}
