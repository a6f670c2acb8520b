using Scout.Infrastructure.Client;

namespace Scout.Explorer.Modules.GeoZones.GeofencesController
{
    /// <summary>
    /// The view model an IContentView of the geofence panel shows: the page of zones or the zone
    /// being edited.
    /// </summary>
    public abstract class ContentViewModel : ViewModelBase
    {
    }
}
