using Scout.Explorer.Modules.GeoZones.GeoZonesSettings;
using Scout.Explorer.Modules.GeoZones.Layer;
using Scout.Infrastructure.Client.Settings;
using System.Collections.Generic;
using System.Linq;

namespace Scout.Explorer.Modules.GeoZones.GeofencesController
{
    /// <summary>
    /// Context for communicating with Geofence controller and geo zone layer.
    /// provides access to layer and geofence data.
    /// </summary>
    public class GeofenceControllerContext
    {
        /// <summary>
        /// provides access to layer object.
        /// </summary>
        public readonly GeoZonesLayer Layer;

        /// <summary>
        /// provides access to editing layer object.
        /// </summary>
        public readonly EditingGeoZoneLayer EditingLayer;

        private List<GeofenceGroupViewModel> _availableGroups;
        private double _opacity;
        private bool _isGeofenceVisible;

        /// <summary>
        /// Create the context.
        /// </summary>
        public GeofenceControllerContext()
        {
            Layer = new GeoZonesLayer();
            EditingLayer = new EditingGeoZoneLayer();
            _availableGroups = new List<GeofenceGroupViewModel>();
            // Called in the constructor after both layers are created, so the null checks in
            // SetOpacity always find them here.
            SetOpacity(70);
            SetShowGeofence(false);
        }

        /// <summary>
        /// Update values for opacity on layers.
        /// </summary>
        /// <param name="opacityvalue">opacity value (0-100)</param>
        public void SetOpacity(double opacityvalue)
        {
            // Converts the 0-100 scale to the 0-1 range the layers take, e.g. 70 becomes 0.7; the
            // value is not clamped, so 150 gives 1.5.
            double newvalue = opacityvalue / 100;

            Layer?.SetOpacity(newvalue);
            EditingLayer?.SetOpacity(newvalue);

            // Stores the unscaled 0-100 value, so GetSettings saves 70 rather than 0.7.
            _opacity = opacityvalue;
        }

        /// <summary>
        /// Update shows geofence value for layers.
        /// </summary>
        /// <param name="showGeofenceValue">shows geofence value. if true then geofences will be shown.</param>
        /// <param name="visibleGeofences">optional geofences which will be shown on layer.</param>
        public void SetShowGeofence(bool showGeofenceValue, GeofenceViewModel[] visibleGeofences = null)
        {
            _isGeofenceVisible = showGeofenceValue;
            Layer.SetVisibility(showGeofenceValue);
            // Zones are only pushed when showing; hiding keeps whatever zones the layer already
            // has.
            if (showGeofenceValue)
                Layer.SetGeoZones(visibleGeofences);
        }

        /// <summary>
        /// Update group list.
        /// </summary>
        /// <param name="geofenceGroups">list of groups.</param>
        public void SetGroups(List<GeofenceGroupViewModel> geofenceGroups)
        {
            // Copies the list so later changes to the caller's list do not change the lookup; a
            // null argument throws here.
            _availableGroups = geofenceGroups.ToList();
        }

        /// <summary>
        /// Get group by given group id.
        /// </summary>
        /// <param name="id">group id</param>
        /// <returns>geofence group viewmodel or null</returns>
        public GeofenceGroupViewModel GetGroupById(int id)
        {
            // Returns the first match when ids repeat, and null when none matches.
            return _availableGroups?.FirstOrDefault(x => x.GroupId == id);
        }

        /// <summary>
        /// Returns geofence settings mainly to save user data.
        /// </summary>
        /// <returns>geofence settings</returns>
        public ISetting GetSettings()
        {
            return new GeoZonesSetting()
            {
                ShowZones = _isGeofenceVisible,
                Opacity = _opacity
            };
        }
    }
}
