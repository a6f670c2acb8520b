using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Explorer.Modules.Units.UnitGroups
{
    /// <summary>
    /// Reads unit group settings stream
    /// </summary>
    public sealed class SettingReader : ICustomReader<UnitGroupsSetting>
    {
        /// <summary>
        /// Gets setting data
        /// </summary>
        /// <param name="stream">The serialized object stream</param>
        /// <returns>Unit group settings</returns>
        public UnitGroupsSetting Read(DeserializationStream stream)
        {
            // The stream must begin with format version 1, matching SettingWriter.Version; any
            // other value is rejected.
            if (stream.ReadInt32() != 1)
                throw new SerializationException();
            return new UnitGroupsSetting
            {
                Groups = stream.ReadArray(ReadUnitGroupInfo),
                IsDefault = false
            };
        }

        /// <summary>
        /// Reads the unit group setting.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns>UnitGroupsSetting</returns>
        public UnitGroupsSetting ReadUnitGroupSetting(DeserializationStream stream)
        {
            // Reads the group array with no version prefix, for streams written without one; Read
            // must be used for streams from SettingWriter.
            return new UnitGroupsSetting
            {
                Groups = stream.ReadArray(ReadUnitGroupInfo),
                IsDefault = false
            };
        }

        /// <summary>
        /// Field order must match WriteUnitGroupInfo exactly: Id, GroupName, then the unit id
        /// array.
        /// </summary>
        private UnitGroupInfo ReadUnitGroupInfo(DeserializationStream stream)
        {
            // Loaded settings are always marked non-default.
            return new UnitGroupInfo
            {
                Id = stream.ReadGuid(),
                GroupName = stream.ReadString(),
                UnitIds = stream.ReadArray(stream.ReadInt32)
            };
        }
    }
}
