/*
 * Rebuilds an IconsSetting from a stream written by the matching SettingWriter. The stream holds a
 * version integer, then four arrays, and each array's elements are decoded by one private helper
 * passed to ReadArray. Reading is purely positional, so any change to the field order or types
 * here must be mirrored in the writer.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Client.Settings.IconSettings
{
    /// <summary>
    /// Enables deserialization for the <see cref="IconsSetting"/>.
    /// </summary>
    public sealed class SettingReader : ICustomReader<IconsSetting>
    {
        /// <summary>
        /// Deserializes the specified data from the <paramref name="stream"/>.
        /// </summary>
        public IconsSetting Read(DeserializationStream stream)
        {
            // Only format version 1 is accepted; any other leading integer throws
            // SerializationException before any array is read.
            if (stream.ReadInt32() != 1)
            {
                throw new SerializationException();
            }

            // Object initializer members are evaluated top to bottom, so the arrays are consumed
            // in exactly this order: custom icons, unit maps, group maps, then icon sets.
            return new IconsSetting
            {
                CustomIcons = stream.ReadArray(ReadIconSetting),
                UnitIconSetsMaps = stream.ReadArray(ReadUnitIconSetsMap),
                GroupIconSetMaps = stream.ReadArray(ReadGroupIconSetMap),
                UnitIconSets = stream.ReadArray(ReadUnitIconSetSetting)
            };
        }

        private IconSetting ReadIconSetting(DeserializationStream stream)
        {
            return new IconSetting
                {
                    Image = stream.ReadByteArray(),
                    Width = stream.ReadDouble(),
                    Height = stream.ReadDouble()
                };
        }

        private UnitIconSetMap ReadUnitIconSetsMap(DeserializationStream stream)
        {
            // The Int32 unit id is read before the Guid set id, the same order
            // WriteUnitIconSetsMaps uses.
            var unitId = stream.ReadInt32();
            var unitIconSetId = stream.ReadGuid();
            return new UnitIconSetMap(unitId, unitIconSetId);
        }

        private GroupIconSetMap ReadGroupIconSetMap(DeserializationStream stream)
        {
            // Both values are Guids, so swapping these reads would not fail but would silently
            // exchange the group id and the set id.
            var groupId = stream.ReadGuid();
            var unitIconSetId = stream.ReadGuid();
            return new GroupIconSetMap(groupId, unitIconSetId);
        }

        private UnitIconSetSetting ReadUnitIconSetSetting(DeserializationStream stream)
        {
            // Six fields are read in stream order: a Guid, a string, then four Int32 icon values.
            return new UnitIconSetSetting
                {
                    Id = stream.ReadGuid(),
                    Name = stream.ReadString(),
                    MovingIcon = stream.ReadInt32(),
                    MovingSelectedIcon = stream.ReadInt32(),
                    StoppedIcon = stream.ReadInt32(),
                    StoppedSelectedIcon = stream.ReadInt32()
                };
        }
    }
}
