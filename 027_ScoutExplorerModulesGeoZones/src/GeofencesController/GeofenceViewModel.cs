/*
 * Wraps a single geofence DTO for editing in WPF. Each editable property writes through to both
 * the live DTO and a GeozoneArea built from it, marks the item changed and raises change
 * notifications, including those for derived values such as brushes and corner points. A cloned
 * snapshot of the DTO taken at construction is the baseline: ReturnToInitialState discards edits
 * by restoring a clone of it, and SaveNewInitialState moves the baseline to the current values.
 * Shape edits read the bounding area back from the GeozoneArea so the DTO carries the same bounds.
 * The colour is kept as a WPF Color and converted to ScoutColor for the DTO.
 */
using System.Windows.Media;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Client.GeoZones;
using Scout.Plugins.Core.Geofences;
using Scout.Plugins.Core.GeoZones;
using Scout.Plugins.Core.Scopes;

namespace Scout.Explorer.Modules.GeoZones.GeofencesController
{
    public class GeofenceViewModel : ViewModelBase
    {
        /// <summary>
        /// Live, edited DTO. Property setters mutate it in place, and ReturnToInitialState replaces
        /// it with a clone of the snapshot.
        /// </summary>
        public GeofenceDto GeofenceDto;
        /// <summary>
        /// Baseline snapshot. It is only ever replaced by a clone, so edits to GeofenceDto never
        /// reach it.
        /// </summary>
        private GeofenceDto _initialDto;
        /// <summary>
        /// Geometry built from GeofenceDto. Setters push name, description, colour, thickness and
        /// shape into it, and bounds are read back from it.
        /// </summary>
        private GeozoneArea _area;
        private GeozoneArea _initialArea;
        private Color _color;
        /// <summary>
        /// Display-only state, not stored in the DTO and not counted as a change.
        /// </summary>
        private GeoZoneBorderStyle _borderStyle = GeoZoneBorderStyle.Default;
        private bool _isDeleted;

        /// <summary>
        /// Builds a fresh, visible geofence with no locations and the Administrator role. The WPF
        /// colour is converted channel by channel into a ScoutColor.
        /// </summary>
        public static GeofenceViewModel CreateNewGeofenceViewModel(int id, string name, Color color,
                                                                   GeozoneType type, int groupId, string groupName)
        {
            return new GeofenceViewModel(new GeofenceDto
                                             {
                                                 Id = id,
                                                 GroupId = groupId,
                                                 GroupName = groupName,
                                                 Type = type,
                                                 Name = name,
                                                 IsVisible = true,
                                                 Color = new ScoutColor(color.A, color.R, color.G, color.B),
                                                 Role = PositionRole.Administrator,
                                                 Locations = new Location[0]
                                             });
        }

        public GeofenceViewModel(GeofenceDto geofenceDto)
        {
            // Converts the DTO's ScoutColor into a WPF Color so the Color property and brushes can
            // work without converting on each read.
            _color = Color.FromArgb(
                geofenceDto.Color.Alpha,
                geofenceDto.Color.Red,
                geofenceDto.Color.Green,
                geofenceDto.Color.Blue);

            GeofenceDto = geofenceDto;
            // The clone is taken before any edit, so the snapshot reflects the values the view
            // model was created with.
            _initialDto = geofenceDto.Clone();
            _area = new GeozoneArea(geofenceDto);
            _initialArea = new GeozoneArea(_initialDto);
        }

        public int GeofenceId
        {
            get { return GeofenceDto.Id; }
            // Has no equality check, so assigning the same id still marks the geofence changed.
            set
            {
                GeofenceDto.Id = value;
                IsChanged = true;
                RaisePropertyChanged("IsChanged");
            }
        }

        public GeozoneType Type
        {
            get { return GeofenceDto.Type; }
        }

        public string Address
        {
            get { return GeofenceDto.Address; }
        }

        public Location[] DrawingLocations
        {
            get { return _area.DrawingLocations; }
        }

        public string Name
        {
            get { return GeofenceDto.Name; }
            set
            {
                if (Name == value)
                    return;

                GeofenceDto.Name = value;
                _area.Name = value;
                IsChanged = true;
                RaisePropertyChanged("IsChanged");
                RaisePropertyChanged("Name");
            }
        }

        public string Description
        {
            get { return GeofenceDto.Description; }
            set
            {
                if (Description == value)
                    return;

                GeofenceDto.Description = value;
                _area.Description = value;
                IsChanged = true;
                RaisePropertyChanged("IsChanged");
                RaisePropertyChanged("Description");
            }
        }

        public double? Thickness
        {
            get { return GeofenceDto.Thickness; }
            set
            {
                // The equality test runs on the raw value before clamping. For a corridor at 50,
                // assigning 30 passes the test, is clamped to 50 and still marks the geofence
                // changed.
                if (Thickness == value)
                    return;

                // Corridors are clamped to 50..600000, and null becomes 50. For example, 700000 is
                // stored as 600000.
                if (Type == GeozoneType.Corridor)
                {
                    if (value == null)
                        value = 50;

                    if (value < 50)
                        value = 50;

                    if (value > 600000)
                        value = 600000;
                }

                // Route points are clamped to 10..200, and null becomes 10. For example, 250 is
                // stored as 200 and 5 as 10. Other types keep the value as given, including null.
                if (Type == GeozoneType.RoutePoint)
                {
                    if (value == null)
                        value = 10;

                    if (value < 10)
                        value = 10;

                    if (value > 200)
                        value = 200;
                }

                // The area gets the thickness first, so the OuterArea copied into the DTO on the
                // next lines is whatever the area reports after the change.
                _area.Thickness = value;
                GeofenceDto.Thickness = value;
                GeofenceDto.OuterArea = _area.OuterArea;
                IsChanged = true;
                RaisePropertyChanged("IsChanged");
                RaisePropertyChanged("Thickness");
                RaisePointsChanged();
            }
        }

        public bool IsVisible
        {
            get { return GeofenceDto.IsVisible; }
            set
            {
                if (GeofenceDto.IsVisible == value)
                    return;

                GeofenceDto.IsVisible = value;
                IsChanged = true;
                RaisePropertyChanged("IsChanged");
                RaisePropertyChanged("IsVisible");
            }
        }

        public bool UseInGeocoding
        {
            get { return GeofenceDto.UseInGeocoding; }
            set
            {
                if (GeofenceDto.UseInGeocoding == value)
                    return;

                GeofenceDto.UseInGeocoding = value;
                IsChanged = true;
                RaisePropertyChanged("IsChanged");
                RaisePropertyChanged("UseInGeocoding");
            }
        }

        public int GroupId
        {
            get { return GeofenceDto.GroupId; }
            // Group fields change without setting IsChanged, so moving a geofence between groups
            // does not by itself count as an edit.
            set
            {
                GeofenceDto.GroupId = value;
                RaisePropertyChanged("GroupId");
            }
        }

        public string GroupName
        {
            get { return GeofenceDto.GroupName; }
            set
            {
                GeofenceDto.GroupName = value;
                RaisePropertyChanged("GroupName");
            }
        }

        public Color Color
        {
            get { return _color; }
            set
            {
                if (_color == value)
                    return;

                _color = value;

                // The same ScoutColor goes to both the area and the DTO, keeping the drawn colour
                // and the stored colour in step.
                var outerColor = new ScoutColor(value.A, value.R, value.G, value.B);
                _area.Color = outerColor;
                GeofenceDto.Color = outerColor;

                IsChanged = true;
                RaisePropertyChanged("IsChanged");
                RaisePropertyChanged("Color");
                // Brush, NegativeColor and NegativeBrush are computed from Color, so bindings to
                // them are told to refresh as well.
                RaisePropertyChanged("Brush");
                RaisePropertyChanged("NegativeColor");
                RaisePropertyChanged("NegativeBrush");
            }
        }

        public Area? OuterArea
        {
            get { return _area.OuterArea; }
            set
            {
                _area.OuterArea = value;
                GeofenceDto.OuterArea = value;
                IsChanged = true;
                RaisePropertyChanged("IsChanged");
                RaisePropertyChanged("OuterArea");
                RaisePropertyChanged("NorthWest");
                RaisePointsChanged();
            }
        }

        public Location[] Locations
        {
            get { return _area.Locations; }
            set
            {
                // A null assignment is stored as an empty array. The DTO then takes its locations
                // and bounds from the area, so both describe the same shape.
                _area.Locations = value ?? new Location[0];
                GeofenceDto.Locations = _area.Locations;
                GeofenceDto.OuterArea = _area.OuterArea;
                IsChanged = true;
                RaisePropertyChanged("IsChanged");
                RaisePropertyChanged("Locations");
                RaisePointsChanged();
            }
        }

        public Location NorthWest
        {
            get
            {
                // With no outer area, a default Area is used, so the corner getters return a
                // location built from its default values instead of failing.
                var area = OuterArea ?? new Area();
                return new Location(area.NorthLatitude, area.WestLongitude);
            }
            set
            {
                // Only the north and west edges are replaced. The existing south latitude and east
                // longitude are kept in the new Area.
                var area = _area.OuterArea ?? new Area();
                _area.OuterArea = new Area(value.Latitude, value.Longitude, area.SouthLatitude, area.EastLongitude);
                GeofenceDto.OuterArea = _area.OuterArea;
                IsChanged = true;
                RaisePropertyChanged("IsChanged");
                RaisePropertyChanged("NorthWest");
                RaisePointsChanged();
            }
        }

        public Location SouthEast
        {
            get
            {
                var area = OuterArea ?? new Area();
                return new Location(area.SouthLatitude, area.EastLongitude);
            }
            set
            {
                // Mirror of the NorthWest setter. The north and west edges are kept, and the south
                // and east edges are taken from the value.
                var area = OuterArea ?? new Area();
                _area.OuterArea = new Area(area.NorthLatitude, area.WestLongitude, value.Latitude, value.Longitude);
                GeofenceDto.OuterArea = _area.OuterArea;
                IsChanged = true;
                RaisePropertyChanged("IsChanged");
                RaisePropertyChanged("OuterArea");
                RaisePropertyChanged("SouthEast");
                RaisePointsChanged();
            }
        }

        public Location NorthEast
        {
            get
            {
                var area = OuterArea ?? new Area();
                return new Location(area.NorthLatitude, area.EastLongitude);
            }
        }

        public Location SouthWest
        {
            get
            {
                var area = OuterArea ?? new Area();
                return new Location(area.SouthLatitude, area.WestLongitude);
            }
        }

        public PositionRole Role
        {
            get { return GeofenceDto.Role; }
        }

        /// <summary>
        /// Editing and deletion use the same threshold: any role ordered at or above Editor.
        /// </summary>
        public bool CanEdit
        {
            get { return Role >= PositionRole.Editor; }
        }

        public bool CanDelete
        {
            get { return Role >= PositionRole.Editor; }
        }

        public GeoZoneBorderStyle BorderStyle
        {
            get { return _borderStyle; }
            set
            {
                _borderStyle = value;
                RaisePropertyChanged("BorderStyle");
            }
        }

        public Brush Brush
        {
            get { return new SolidColorBrush(Color); }
        }

        public Color NegativeColor
        {
            // Picks a contrasting colour for content drawn on the geofence colour. White is used
            // only when all three channels are below 150, so (100,100,100) gives white and
            // (200,50,50) gives black.
            get { return Color.R < 150 && Color.G < 150 && Color.B < 150 ? Colors.White : Colors.Black; }
        }

        public Brush NegativeBrush
        {
            get { return new SolidColorBrush(NegativeColor); }
        }

        public bool HasDetails
        {
            get { return Type == GeozoneType.Corridor || Type == GeozoneType.RoutePoint; }
        }

        public System.Windows.FrameworkElement Icon
        {
            get
            {
                System.Uri imageUri = null;

                // Each known type maps to a relative resource path. Any other type leaves the URI
                // null, and the getter returns no icon.
                switch (Type)
                {
                    case GeozoneType.Rectangle:
                        imageUri = new System.Uri("../Client/GeoZonesWhite_16.png", System.UriKind.Relative);
                        break;
                    case GeozoneType.Circle:
                        imageUri = new System.Uri("Resources/Icons/Circle16.png", System.UriKind.Relative);
                        break;
                    case GeozoneType.Polygon:
                        imageUri = new System.Uri("Resources/Icons/Polygon16.png", System.UriKind.Relative);
                        break;
                    case GeozoneType.Corridor:
                        imageUri = new System.Uri("Resources/Icons/Corridor16.png", System.UriKind.Relative);
                        break;
                    case GeozoneType.RoutePoint:
                        imageUri = new System.Uri("Resources/Icons/RoutePoint16.png", System.UriKind.Relative);
                        break;
                }

                if (imageUri == null)
                    return null;

                // A new Image is created on each read, so every binding gets its own element.
                return new System.Windows.Controls.Image { Source = new System.Windows.Media.Imaging.BitmapImage(imageUri) };
            }
        }

        public bool IsDeleted
        {
            get { return _isDeleted; }
            set
            {
                if (_isDeleted == value)
                    return;

                _isDeleted = value;
                RaisePropertyChanged("IsDeleted");
                // Also raises IsChanged so bindings that depend on the change state re-read it
                // when the deleted flag flips.
                RaisePropertyChanged("IsChanged");
            }
        }

        public Brush TextBrush
        {
            get
            {
                // Deletion takes precedence: a deleted item is dark grey even if edited. Otherwise
                // edited items are green and unedited ones black.
                if (!IsDeleted)
                {
                    if (!IsChanged)
                        return new SolidColorBrush(Colors.Black);

                    return new SolidColorBrush(Colors.Green);
                }

                return new SolidColorBrush(Colors.DarkGray);
            }
        }

        /// <summary>
        /// Called after every shape-affecting edit so bound drawings re-read the geometry.
        /// </summary>
        private void RaisePointsChanged()
        {
            RaisePropertyChanged("DrawingLocations");
            RaisePropertyChanged("MapDrawingPolygons");
        }

        public bool Contains(Location location)
        {
            // Returns false when there is no area, rather than throwing.
            return _area != null && _area.Contains(location);
        }

        public void ReturnToInitialState()
        {
            // A clone is restored, not the snapshot itself, so later edits cannot alter the
            // baseline and the reset can be repeated.
            GeofenceDto = _initialDto.Clone();
            _area = new GeozoneArea(GeofenceDto);

            // The colour field is rebuilt from the restored DTO because the Color getter reads
            // _color, not the DTO.
            _color = Color.FromArgb(
                GeofenceDto.Color.Alpha,
                GeofenceDto.Color.Red,
                GeofenceDto.Color.Green,
                GeofenceDto.Color.Blue);

            RaiseAllPropertiesChanged();
            // The change flag is cleared only after all properties have been re-announced.
            IsChanged = false;
        }

        public void SaveNewInitialState()
        {
            // Makes the current values the new baseline for later resets. IsChanged is left as it
            // is.
            _initialDto = GeofenceDto.Clone();
            _initialArea = new GeozoneArea(_initialDto);
        }
    }
}
