using System.Windows.Media;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Geofences;
using Scout.Plugins.Core.Scopes;

namespace Scout.Explorer.Modules.GeoZones.GeofencesController
{
    /// <summary>
    /// A geofence group as the geofence panel shows it: its id, name, colour and visibility, read
    /// from the group DTO. The user's role in the group decides whether zones can be added to it.
    /// </summary>
    public class GeofenceGroupViewModel : ViewModelBase
    {
        public readonly GeofenceGroupDto GroupDto;

        public GeofenceGroupViewModel(GeofenceGroupDto groupDto)
        {
            GroupDto = groupDto;
        }

        public int GroupId
        {
            get { return GroupDto.Id; }
        }

        public string Name
        {
            get { return GroupDto.Name; }
            set
            {
                GroupDto.Name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// The zones of the group are drawn in this colour.
        /// </summary>
        public Color Color
        {
            get { return Color.FromArgb(GroupDto.Color.Alpha, GroupDto.Color.Red, GroupDto.Color.Green, GroupDto.Color.Blue); }
        }

        /// <summary>
        /// Null when the group does not decide the visibility and each zone keeps its own.
        /// </summary>
        public bool? AreGeofencesVisible
        {
            get { return GroupDto.AreGeofencesVisible; }
            set
            {
                GroupDto.AreGeofencesVisible = value;
                RaisePropertyChanged(nameof(AreGeofencesVisible));
            }
        }

        /// <summary>
        /// As for a single zone (GeofenceViewModel.CanEdit), adding needs Editor or higher.
        /// </summary>
        public bool CanAdd
        {
            get { return GroupDto.Role >= PositionRole.Editor; }
        }
    }
}
