/*
 * Holds the grid profile settings: profiles, group-to-profile maps, available sensor columns and
 * per-group overrides, identified by a fixed setting id. The parameterless constructor fills the
 * profiles from the registered providers. Clone deep-copies everything except the group settings.
 */
using System;
using System.Linq;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.OnlineData.GridProfilesSettings
{
    public class GridProfilesSetting : ISetting
    {
        /// <summary>
        /// Selected group id
        /// </summary>
        public Guid? SelectedGroupId { get; set; }

        /// <summary>
        /// List of application profiles
        /// </summary>
        public GridProfile[] Profiles { get; set; }

        public GroupProfileMap[] GroupProfileMaps { get; set; }

        /// <summary>
        /// Available sensors
        /// </summary>
        public ColumnOption[] SensorAvailableColumns { get; set; }

        /// <summary>
        /// Additional settings per group
        /// </summary>  
        public GridGroupSettings[] GroupSettings { get; set; }

        /// <summary>
        /// Constructor. Uses the given profiles
        /// </summary>
        public GridProfilesSetting(GridProfile[] profiles)
        {
            // Only Profiles is set here; the other arrays stay null, which Clone turns into empty
            // arrays.
            Profiles = profiles;
        }
        /// <summary>
        /// Constructor. Profiles are taken from the registered providers
        /// </summary>
        public GridProfilesSetting()
        {
            // Each id is looked up again through its own locked call, so a provider removed in
            // between leaves a null entry in Profiles.
            var profilesGuids = GridProfilesProvidersController.Instance.GetRegisteredProviders();
            Profiles =
                profilesGuids.Select(
                    val => GridProfilesProvidersController.Instance.GetDefaultProfile(val)).ToArray();
            SensorAvailableColumns = new ColumnOption[] { };
            GroupProfileMaps = new GroupProfileMap[] { };
        }

        /// <summary>
        /// The object initializer runs after the parameterless constructor and replaces the default
        /// profiles that constructor built from the providers. Null arrays become empty arrays, and
        /// null elements stay null. GroupSettings gets a new array that holds the same
        /// GridGroupSettings objects.
        /// </summary>
        public ISetting Clone()
        {
            return new GridProfilesSetting
            {
                SelectedGroupId = SelectedGroupId,
                Profiles =
                    Profiles == null ? new GridProfile[] { } : Profiles.Select(item => item == null ? null : item.Clone()).ToArray(),
                GroupProfileMaps = GroupProfileMaps == null ? 
                                    new GroupProfileMap[] {} :
                                    GroupProfileMaps.Select(item => item == null ? null : item.Clone()).ToArray(),
                SensorAvailableColumns = 
                    SensorAvailableColumns == null ? new ColumnOption[] { } : 
                                            SensorAvailableColumns.Select(item => item == null ? null : item.Clone()).ToArray(),
                GroupSettings = GroupSettings == null ? new GridGroupSettings[] { } : GroupSettings.ToArray()
            };
        }

        #region ISetting members
        public Guid SettingId { get { return Id; } }
        /// <summary>
        /// Builds a new Guid from the same string on each read, so every read returns an equal
        /// value.
        /// </summary>
        public static Guid Id { get { return new Guid("85aba1c7-a160-425c-9bfe-d72eafab5ea3"); } }
        #endregion
    }

}
