/*
 * Holds grid profile settings kept through data contract serialization: selected groups, profiles,
 * group-to-profile maps, available sensor columns and group settings, under a fixed setting Id.
 * Every new instance fills Profiles with the default profile of each provider registered on the
 * GridProfilesProvidersController singleton. That controller must therefore be usable before
 * construction, and Clone constructs an instance too.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Plugins.Core.Client.Settings.GridProfilesSettings
{
    [DataContract(Name = "GridProfilesSetting")]
    public class GridProfilesSetting : ISetting
    {
        public GridProfilesSetting()
        {
            var providersIds = GridProfilesProvidersController.Instance.GetRegisteredProviders();
            Profiles = providersIds.Select(val => GridProfilesProvidersController.Instance.GetDefaultProfile(val)).ToArray();
            // SelectedGroupId, SelectedGroupsIds and GroupSettings stay null here, while the two
            // arrays below start empty.
            SensorAvailableColumns = new GridColumnOption[0];
            GroupProfileMaps = new GridGroupProfileMap[0];
        }

        public static Guid Id
        {
            // Each read builds a new Guid, but always with the same value, so comparisons against
            // Id stay consistent.
            get { return new Guid("2EA48AD3-3E51-4CBF-A585-DDA6D91AB47E"); }
        }

        [DataMember]
        public Guid? SelectedGroupId { get; set; }

        [DataMember]
        public Guid[] SelectedGroupsIds { get; set; }

        [DataMember]
        public GridProfile[] Profiles { get; set; }

        [DataMember]
        public GridGroupProfileMap[] GroupProfileMaps { get; set; }

        [DataMember]
        public GridColumnOption[] SensorAvailableColumns { get; set; }

        [DataMember]
        public GridGroupSettings[] GroupSettings { get; set; }

        #region ISetting Members

        public ISetting Clone()
        {
            // The object initializer runs the parameterless constructor first, so the controller
            // is queried and its default profiles are then overwritten by the copied Profiles.
            return new GridProfilesSetting
            {
                SelectedGroupId = SelectedGroupId,
                SelectedGroupsIds = SelectedGroupsIds != null
                    ? SelectedGroupsIds.ToArray()
                    : new Guid[0],
                Profiles = Profiles != null
                    ? Profiles.Select(item =>
                    {
                        // Null entries stay null in the copy, so positions and lengths match the
                        // source, and each non-null element is cloned separately.
                        if (item == null)
                            return null;

                        return item.Clone();
                    }).ToArray()
                    : new GridProfile[0],
                GroupProfileMaps = GroupProfileMaps != null
                    ? GroupProfileMaps.Select(item =>
                    {
                        if (item == null)
                            return null;

                        return item.Clone();
                    }).ToArray()
                    : new GridGroupProfileMap[0],
                SensorAvailableColumns = SensorAvailableColumns != null
                    ? SensorAvailableColumns.Select(item =>
                    {
                        if (item == null)
                            return null;

                        return item.Clone();
                    }).ToArray()
                    : new GridColumnOption[0],
                GroupSettings = GroupSettings != null
                    ? GroupSettings.ToArray()
                    : new GridGroupSettings[0]
            };
        }

        public Guid SettingId
        {
            get { return Id; }
        }

        #endregion
    }
}
