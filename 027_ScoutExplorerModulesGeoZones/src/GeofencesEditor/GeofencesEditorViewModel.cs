/*
 * View model for a dockable, floating geofence editor panel. It holds the selected group and
 * geofence, the drawing defaults (color, corridor width, POI radius, opacity) and the toolbar
 * commands. The add commands build a new GeofenceViewModel and hand it out through
 * OnGeofenceCreatingStarted. Delete, edit, opacity and visibility changes likewise only raise
 * events for subscribers to act on. Setters that affect command availability call
 * InvalidateCommands so bound buttons re-query CanExecute. UpdatePosition places the floating
 * window to the right of a menu strip, and of the geocoding search panel when it is visible,
 * unless the user has already moved it.
 */
using Scout.Explorer.Modules.GeoZones.Controller;
using Scout.Explorer.Modules.GeoZones.GeofencesController;
using Scout.Explorer.Modules.GeoZones.Layer.GeoZoneEditor;
using Scout.Explorer.Modules.GeoZones.Properties;
using Scout.Plugins.Core.Client;
using Scout.Plugins.Core.Client.GeoZones;
using Scout.Plugins.Core.GeoZones;
using System;
using System.Windows;
using System.Windows.Media;
using Scout.Explorer.Modules.Map.GeocodingSearch;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Explorer.Docking;

namespace Scout.Explorer.Modules.GeoZones.GeofencesEditor
{
    public class GeofencesEditorViewModel : ViewModelBase, IDockable, IFloatingModel
    {
        /// <summary>
        /// While true, every command's CanExecute returns false, so the whole toolbar is disabled
        /// during an edit.
        /// </summary>
        private bool _isEditMode;
        private readonly Uri _showGeofencesIconUrl = new Uri("/Resources/geofences_s_logo.png", UriKind.Relative);
        private readonly Uri _notShowGeofencesIconUrl = new Uri("/Resources/not_geofences_s_logo.png", UriKind.Relative);
        private bool _isGeofencesVisible = true;
        private GeofenceGroupViewModel _selectedGeofenceGroup;
        private GeofenceViewModel _selectedGeofence;
        private bool _canAddGeofence;
        private bool _canDeleteGeofence;
        /// <summary>
        /// Stays null until SelectedGeofenceColor is assigned, because the initial color below is
        /// not turned into a brush at construction.
        /// </summary>
        private Brush _selectedGeoZoneBrush;
        private Color _selectedGeofenceColor = Color.FromArgb(1, 6, 51, 103);
        private double? _corridorGeoZoneWidth = 10; //default Corridor Width is 10 m
        private double? _poiGeoZoneRadius = 250; //default Poi Radius is 250 m
        private double _geoZoneOpacity = 70;
        /// <summary>
        /// Used with post-decrement in CreateGeofence, so new geofences get ids 0, -1, -2 and so
        /// on, one lower per creation.
        /// </summary>
        private int _currentId;

        /// <summary>
        /// Every command must exist before IsEditMode and CanAddGeofence are assigned, because
        /// their setters call InvalidateCommands, which dereferences all eight commands.
        /// </summary>
        public GeofencesEditorViewModel()
        {
            AddRectangleGeoZoneCommand = new DelegateCommand(AddRectangleGeoZone, CanAddRectangleGeoZone);
            AddPolygonGeoZoneCommand = new DelegateCommand(AddPolygonGeoZone, CanAddPolygonGeoZone);
            AddEllipseGeoZoneCommand = new DelegateCommand(AddEllipseGeoZone, CanAddEllipseGeoZone);
            AddTunnelGeoZoneCommand = new DelegateCommand(AddTunnelGeoZone, CanAddTunnelGeoZone);
            AddPoiGeoZoneCommand = new DelegateCommand(AddPoiGeoZone, CanAddPoiGeoZone);
            DeleteGeoZoneCommand = new DelegateCommand(DeleteGeoZone, CanDeleteGeoZone);
            EditGeoZoneCommand = new DelegateCommand(EditGeoZone, CanEditGeofenceInfo);
            ShowGeofencesCommand = new DelegateCommand(ShowGeofences, CanShowGeofences);
            IsEditMode = false;
            CanAddGeofence = true;
            CanResize = false;
        }

        /// <summary>
        /// There is no equality check, so assigning the same value still re-queries all commands
        /// and raises the notification.
        /// </summary>
        public bool IsEditMode
        {
            get { return _isEditMode; }
            set
            {
                _isEditMode = value;
                InvalidateCommands();
                RaisePropertyChanged(() => IsEditMode);
            }
        }

        public Uri ShowGeofenceIconUri
        {
            // The icon follows visibility directly, and IsGeofencesVisible raises a change for
            // this property whenever it is set.
            get { return _isGeofencesVisible ? _showGeofencesIconUrl : _notShowGeofencesIconUrl; }
        }

        public string ShowGeofenceTooltip
        {
            // When geofences are hidden this returns the Editor_NotShowGeofenceCommand text;
            // otherwise it returns Editor_ShowGeofenceCommand.
            get { return !_isGeofencesVisible ? Resources.Editor_NotShowGeofenceCommand : Resources.Editor_ShowGeofenceCommand; }
        }

        public bool IsGeofencesVisible
        {
            get { return _isGeofencesVisible; }
            set
            {
                // Besides its own notification, this raises changes for the two derived properties
                // and the OnShowGeofencesChanged event with the new value.
                _isGeofencesVisible = value;
                RaisePropertyChanged(() => IsGeofencesVisible);
                RaisePropertyChanged(() => ShowGeofenceTooltip);
                RaisePropertyChanged(() => ShowGeofenceIconUri);
                RaiseShowGeofencesChanged();
            }
        }

        public GeofenceGroupViewModel SelectedGeofenceGroup
        {
            get
            {
                return _selectedGeofenceGroup;
            }
            set
            {
                // The reference equality guard skips notifications and command re-queries when the
                // same group is assigned again.
                if (_selectedGeofenceGroup == value)
                    return;
                _selectedGeofenceGroup = value;
                RaisePropertyChanged(() => SelectedGeofenceGroup);
                // SelectedGeofence is also notified here even though this setter leaves it
                // unchanged, so bindings re-read it whenever the group changes.
                RaisePropertyChanged(() => SelectedGeofence);
                InvalidateCommands();
            }
        }

        public GeofenceViewModel SelectedGeofence
        {
            get
            {
                return _selectedGeofence;
            }
            set
            {
                if (_selectedGeofence == value)
                    return;
                _selectedGeofence = value;
                RaisePropertyChanged(() => SelectedGeofence);
                InvalidateCommands();
            }
        }

        public bool CanAddGeofence
        {
            get { return _canAddGeofence; }
            set
            {
                _canAddGeofence = value;
                RaisePropertyChanged(() => CanAddGeofence);
                InvalidateCommands();
            }
        }

        public bool CanDeleteGeofence
        {
            get { return _canDeleteGeofence; }
            set
            {
                _canDeleteGeofence = value;
                RaisePropertyChanged(() => CanDeleteGeofence);
                InvalidateCommands();
            }
        }


        /// <summary>
        /// The setter raises no notification; SelectedGeofenceColor raises it after assigning a new
        /// brush.
        /// </summary>
        public Brush SelectedGeoZoneBrush
        {
            get
            {
                return _selectedGeoZoneBrush;
            }
            set
            {
                _selectedGeoZoneBrush = value;
            }
        }

        public Color SelectedGeofenceColor
        {
            get { return _selectedGeofenceColor; }
            set
            {
                _selectedGeofenceColor = value;
                // A new SolidColorBrush is created on every assignment, even if the color is
                // unchanged.
                SelectedGeoZoneBrush = new SolidColorBrush(value);
                RaisePropertyChanged(() => SelectedGeofenceColor);
                RaisePropertyChanged(() => SelectedGeoZoneBrush);
            }
        }

        public double? CorridorGeoZoneWidth
        {
            get { return _corridorGeoZoneWidth; }
            // Null becomes 10, then the value is clamped to 10 through 200. For example, 5 becomes
            // 10, 350 becomes 200, and 75 is kept.
            set
            {
                if (!value.HasValue)
                {
                    value = 10;
                }
                _corridorGeoZoneWidth = value;
                if (_corridorGeoZoneWidth < 10 && _corridorGeoZoneWidth.HasValue)
                {
                    _corridorGeoZoneWidth = 10;
                }
                if (_corridorGeoZoneWidth > 200 && _corridorGeoZoneWidth.HasValue)
                {
                    _corridorGeoZoneWidth = 200;
                }
                RaisePropertyChanged(() => CorridorGeoZoneWidth);
            }
        }

        public double? PoiGeoZoneRadius
        {
            get { return _poiGeoZoneRadius; }
            // Null becomes 50, not the 250 default, and the value is then clamped to 50 through
            // 600000. For example, 20 becomes 50 and 1000 is kept.
            set
            {
                if (!value.HasValue)
                {
                    value = 50;
                }
                _poiGeoZoneRadius = value;
                if (_poiGeoZoneRadius < 50 && _poiGeoZoneRadius.HasValue)
                {
                    _poiGeoZoneRadius = 50;
                }
                if (_poiGeoZoneRadius > 600000 && _poiGeoZoneRadius.HasValue)
                {
                    _poiGeoZoneRadius = 600000;
                }
                RaisePropertyChanged(() => PoiGeoZoneRadius);
            }
        }

        public double GeoZoneOpacity
        {
            get
            {
                return _geoZoneOpacity;
            }
            set
            {
                // Clamped to 0 through 100, so 130 becomes 100 and -5 becomes 0; OnOpacityChanged
                // then carries the clamped value.
                _geoZoneOpacity = value;
                if (_geoZoneOpacity > 100)
                {
                    _geoZoneOpacity = 100;
                }
                if (_geoZoneOpacity < 0)
                {
                    _geoZoneOpacity = 0;
                }
                RaisePropertyChanged(() => GeoZoneOpacity);
                RaiseOpacityChanged();
            }
        }

        /// <summary>
        /// Without a selected group nothing is created and no event is raised. The new geofence
        /// takes the current color and the group's id and name.
        /// </summary>
        public void CreateGeofence(GeozoneType type)
        {
            GeofenceGroupViewModel geofenceGroup = SelectedGeofenceGroup;
            if (geofenceGroup == null)
                return;
            Color color = SelectedGeofenceColor;
            string zoneName = GeoZoneNameGenerator.GenerateZoneName(null, null);
            // The post-decrement hands out the current id and then lowers the counter, so two
            // creations in a row get ids that differ by one.
            GeofenceViewModel geofence = GeofenceViewModel.CreateNewGeofenceViewModel(_currentId--, zoneName, color,
                type, geofenceGroup.GroupId, geofenceGroup.Name);
            // Only corridor and POI zones get a thickness, taken from the clamped width or radius.
            // Rectangle, polygon and ellipse keep whatever CreateNewGeofenceViewModel set. The
            // event is raised after this switch, so subscribers see the thickness.
            switch (type)
            {

                case GeozoneType.Corridor:
                    geofence.Thickness = CorridorGeoZoneWidth; break;
                case GeozoneType.POI:
                    geofence.Thickness = PoiGeoZoneRadius; break;
            }
            RaiseGeofenceCreated(geofence);
        }

        public event EventHandler<GeofenceEventArgs> OnGeofenceCreatingStarted;

        /// <summary>
        /// The null-conditional invoke makes this a no-op when nothing is subscribed; the same
        /// applies to the other Raise methods below.
        /// </summary>
        void RaiseGeofenceCreated(GeofenceViewModel geofence)
        {
            OnGeofenceCreatingStarted?.Invoke(this, new GeofenceEventArgs(geofence));
        }

        public event EventHandler<GeofenceEventArgs> OnGeofenceEditBegin;

        void RaiseGeofenceEditBegin(GeofenceViewModel geofence)
        {
            OnGeofenceEditBegin?.Invoke(this, new GeofenceEventArgs(geofence));
        }

        public event EventHandler<GeofenceEventArgs> GeoZoneRemoved;

        void RaiseGeoZoneRemoved(GeofenceViewModel geoZone)
        {
            GeoZoneRemoved?.Invoke(this, new GeofenceEventArgs(geoZone));
        }

        public event EventHandler<OpacityEventArgs> OnOpacityChanged;

        void RaiseOpacityChanged()
        {
            OnOpacityChanged?.Invoke(this, new OpacityEventArgs(GeoZoneOpacity));
        }

        public event EventHandler<ShowGeofencesChangedEventArgs> OnShowGeofencesChanged;

        void RaiseShowGeofencesChanged()
        {
            OnShowGeofencesChanged?.Invoke(this, new ShowGeofencesChangedEventArgs(IsGeofencesVisible));
        }

        /// <summary>
        /// All eight commands are listed here, so a command added later must also be added here, or
        /// its buttons will not refresh when state changes.
        /// </summary>
        void InvalidateCommands()
        {
            AddRectangleGeoZoneCommand.RaiseCanExecuteChanged();
            AddPolygonGeoZoneCommand.RaiseCanExecuteChanged();
            AddEllipseGeoZoneCommand.RaiseCanExecuteChanged();
            AddTunnelGeoZoneCommand.RaiseCanExecuteChanged();
            AddPoiGeoZoneCommand.RaiseCanExecuteChanged();
            DeleteGeoZoneCommand.RaiseCanExecuteChanged();
            EditGeoZoneCommand.RaiseCanExecuteChanged();
            ShowGeofencesCommand.RaiseCanExecuteChanged();
        }


        public DelegateCommand AddRectangleGeoZoneCommand { get; set; }

        /// <summary>
        /// Slot for respond to the generate rectangle geozone commmand
        /// </summary>
        void AddRectangleGeoZone()
        {
            CreateGeofence(GeozoneType.Rectangle);
        }

        /// <summary>
        /// All five add commands share this condition: adding must be allowed and no edit may be in
        /// progress.
        /// </summary>
        bool CanAddRectangleGeoZone()
        {
            return CanAddGeofence && !IsEditMode;
        }

        public DelegateCommand ShowGeofencesCommand { get; set; }

        void ShowGeofences()
        {
            // Toggles visibility, which also updates the tooltip and icon.
            IsGeofencesVisible = !IsGeofencesVisible;
        }

        bool CanShowGeofences()
        {
            // Toggling visibility is blocked only by edit mode, not by CanAddGeofence or the
            // selection.
            return !IsEditMode;
        }

        public DelegateCommand AddPolygonGeoZoneCommand { get; set; }

        void AddPolygonGeoZone()
        {
            CreateGeofence(GeozoneType.Polygon);
        }

        bool CanAddPolygonGeoZone()
        {
            return CanAddGeofence && !IsEditMode;
        }

                   
        public DelegateCommand AddEllipseGeoZoneCommand { get; set; }

        /// <summary>
        /// Slot for respond to the generate ellipse geozone commmand
        /// </summary>
        void AddEllipseGeoZone()
        {
            CreateGeofence(GeozoneType.Ellipse);
        }

        bool CanAddEllipseGeoZone()
        {
            return CanAddGeofence && !IsEditMode;
        }


        public DelegateCommand AddTunnelGeoZoneCommand { get; set; }

        /// <summary>
        /// Slot for respond to the generate corridor geozone commmand
        /// </summary>
        void AddTunnelGeoZone()
        {
            CreateGeofence(GeozoneType.Corridor);
        }

        bool CanAddTunnelGeoZone()
        {
            return CanAddGeofence && !IsEditMode;
        }

        public DelegateCommand AddPoiGeoZoneCommand { get; set; }

        /// <summary>
        /// Slot for respond to the generate POI geozone commmand
        /// </summary>
        void AddPoiGeoZone()
        {
            CreateGeofence(GeozoneType.POI);
        }

        bool CanAddPoiGeoZone()
        {
            return CanAddGeofence && !IsEditMode;
        }

        public DelegateCommand DeleteGeoZoneCommand { get; set; }

        /// <summary>
        /// This only raises GeoZoneRemoved with the current selection. SelectedGeofence is not
        /// cleared here, so any clearing is left to subscribers.
        /// </summary>
        void DeleteGeoZone()
        {
            RaiseGeoZoneRemoved(SelectedGeofence);
        }

        bool CanDeleteGeoZone()
        {
            // All four must hold. A selection that reports CanDelete is still blocked while
            // CanDeleteGeofence is false or an edit is running.
            return SelectedGeofence != null && SelectedGeofence.CanDelete && CanDeleteGeofence && !IsEditMode;
        }

        public DelegateCommand EditGeoZoneCommand { get; set; }

        void EditGeoZone()
        {
            RaiseGeofenceEditBegin(SelectedGeofence);
        }


        /// <summary>
        /// Unlike delete, editing ignores CanDeleteGeofence and CanAddGeofence and depends only on
        /// the selection and edit mode.
        /// </summary>
        bool CanEditGeofenceInfo()
        {
            return SelectedGeofence != null && SelectedGeofence.CanEdit && !IsEditMode;
        }

        #region Docking and Floating

        /// <summary>
        /// Read from resources once, when the view model is constructed.
        /// </summary>
        private readonly string _title = Properties.Resources.Module_Title;

        public string Title
        {
            get
            {
                return _title;
            }
        }

        private bool _canUserClose = true;

        public bool CanUserClose
        {
            get
            {
                return _canUserClose;
            }
            set
            {
                _canUserClose = value;
                RaisePropertyChanged(() => CanUserClose);
            }
        }

        public event EventHandler Closed;

        /// <summary>
        /// Closed is raised on every call, and cancel is never set.
        /// </summary>
        public void OnUserClosing(ref bool cancel)
        {
            Closed?.Invoke(this, EventArgs.Empty);
        }

        private bool _canResize = false;

        /// <summary>
        /// The setter raises no notification. The constructor sets it to false.
        /// </summary>
        public bool CanResize
        {
            get
            {
                return _canResize;
            }
            set
            {
                _canResize = value;
            }
        }

        private double _floatingWidth;

        public double FloatingWidth
        {
            get
            {
                return _floatingWidth;
            }
            set
            {
                _floatingWidth = value;
            }
        }

        private double _floatingHeight;

        public double FloatingHeight
        {
            get
            {
                return _floatingHeight;
            }
            set
            {
                _floatingHeight = value;
            }
        }

        private double _floatingTop;

        public double FloatingTop
        {
            get
            {
                return _floatingTop;
            }
            set
            {
                // Any real change of position marks the window as moved by the user. From then on
                // UpdatePosition stops applying default placement, and any left position saved for
                // the search panel is discarded.
                if (_floatingTop == value)
                    return;

                _floatingTop = value;
                _isUserMoved = true;
                _lastLeftAfterVisibilityChange = null;
            }
        }

        private double _floatingLeft;

        public double FloatingLeft
        {
            get
            {
                return _floatingLeft;
            }
            set
            {
                if (_floatingLeft == value)
                    return;

                _floatingLeft = value;
                _isUserMoved = true;
                _lastLeftAfterVisibilityChange = null;
            }
        }

        /// <summary>
        /// This is a plain field with no notification. It must be set before UpdatePosition is
        /// called for the new state to take effect.
        /// </summary>
        public bool IsGeocodingSearchVisible;
        private bool _isUserMoved = false;
        /// <summary>
        /// Holds the left position the window had before UpdatePosition pushed it right to clear
        /// the search panel, so the position can be restored when the panel closes.
        /// </summary>
        private double? _lastLeftAfterVisibilityChange;

        public void UpdatePosition()
        {
            // The window's left edge must clear a 64-unit menu strip. With the search panel
            // visible, its width is added, for example 64 + 300 = 364 for a 300-wide panel.
            int offsetForMenu = 64;

            if (IsGeocodingSearchVisible)
            {
                int geocodingSearchWidth = GeocodingSearchViewModel.GeocodingSearchWidth;
                offsetForMenu = offsetForMenu + geocodingSearchWidth;
            }

            // Positions are written to the backing fields, not through the setters, so this
            // repositioning does not count as a user move and does not discard the saved left.
            if (_isUserMoved)
            {
                // The saved value is not cleared after restoring, so later calls with the search
                // panel hidden keep restoring it until the user moves the window.
                if (!IsGeocodingSearchVisible && _lastLeftAfterVisibilityChange.HasValue)
                {
                    _floatingLeft = _lastLeftAfterVisibilityChange.Value;
                    RaisePropertyChanged(() => FloatingLeft);
                }

                //store current position if search is visible and we are about to move it under the menu icons
                if (IsGeocodingSearchVisible && FloatingLeft < offsetForMenu)
                {
                    // Example: with the window at left 30 and offset 364, 30 is saved and the
                    // window moves to 364. When the panel hides, it returns to 30.
                    _lastLeftAfterVisibilityChange = _floatingLeft;
                    _floatingLeft = offsetForMenu;
                    RaisePropertyChanged(() => FloatingLeft);
                }
                // Once the user has moved the window, it never gets the default size or top below;
                // at most its left edge is adjusted.
                return;
            }

            // The size setters raise no notification themselves, which is why each assignment is
            // followed by an explicit RaisePropertyChanged.
            FloatingHeight = 61;
            RaisePropertyChanged(() => FloatingHeight);
                       
            FloatingWidth = 389;
            RaisePropertyChanged(() => FloatingWidth);

            // The top is written to the field so _isUserMoved stays false and later calls keep
            // applying the default layout.
            _floatingTop = 123;
            RaisePropertyChanged(() => FloatingTop);

            _floatingLeft = offsetForMenu;
            RaisePropertyChanged(() => FloatingLeft);
        }

        #endregion
    }
}
