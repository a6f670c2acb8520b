using System;
using Scout.Explorer.Modules.OnlineData.GridProfilesSettings;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Client.Settings.GridProfilesSettings;
using Xunit;

namespace Scout.Tests.Studio
{
    /// <summary>
    /// The online grid's profiles setting (029) as the settings controller stores and reloads it:
    /// through the writer and reader its setting info hands out.
    /// </summary>
    public class GridProfilesSettingTests
    {
        [Fact]
        public void GridProfilesSetting_WithAGroupSetting_IsReadBackAsWritten()
        {
            var groupId = Guid.NewGuid();
            var profileId = Guid.NewGuid();
            var column = new GridColumnOption("StateNumber") { Header = "Plate", Order = 0, Width = 120 };
            var setting = new GridProfilesSetting
            {
                SelectedGroupId = groupId,
                Profiles = new[] { new GridProfile(profileId, "Night shift", new[] { column }) },
                GroupProfileMaps = new[] { new GridGroupProfileMap(groupId, profileId) },
                GroupSettings = new[] { new GridGroupSettings(groupId, TimeSpan.FromSeconds(30)) },
            };

            ISettingInfo info = new GridProfilesSettingInfo();
            var stored = CustomSerializer.Instance.Serialize(info.GetWriter(), (ISetting)setting).ToByteArray();
            var read = (GridProfilesSetting)CustomSerializer.Instance.Deserialize(info.GetReader(), SerializedObject.FromByteArray(stored));

            Assert.Equal(groupId, read.SelectedGroupId);
            var groupSetting = Assert.Single(read.GroupSettings);
            Assert.Equal(groupId, groupSetting.GroupId);
            Assert.Equal(TimeSpan.FromSeconds(30), groupSetting.AutoUpdatePeriod);

            var profile = Assert.Single(read.Profiles);
            Assert.Equal(profileId, profile.Id);
            Assert.Equal("Night shift", profile.Name);
            var readColumn = Assert.Single(profile.SelectedColumns);
            Assert.Equal("StateNumber", readColumn.UnitProperty);
            Assert.Equal("Plate", readColumn.Header);
            Assert.Equal(120, readColumn.Width);

            var map = Assert.Single(read.GroupProfileMaps);
            Assert.Equal(groupId, map.GroupId);
            Assert.Equal(profileId, map.ProfileId);
        }

        [Fact]
        public void DefaultProfileColumns_OrderFollowsListPosition_IncludingSensorColumns()
        {
            var columns = GridProfilesDefColsProvider.CreateDefaultProfileColumns();

            Assert.Contains(columns, c => c.IsSensorColumn);
            for (int i = 0; i < columns.Length; i++)
            {
                Assert.Equal(i, columns[i].Order);
            }
        }
    }
}
