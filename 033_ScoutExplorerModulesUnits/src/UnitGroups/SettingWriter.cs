using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Explorer.Modules.Units.UnitGroups
{
    /// <summary>
    /// Writer for unit groups settings stream
    /// </summary>
    public sealed class SettingWriter : ICustomWriter<UnitGroupsSetting>, ICustomWriter<ISetting>
    {
        /// <summary>
        /// Each change to this version ID will break compatibility
        /// </summary>
        public const int Version = 1;

        /// <summary>
        /// Write setting data
        /// </summary>
        /// <param name="stream">The serialized object stream</param>
        /// <param name="item">Unit groups setting</param>
        public void Write(SerializationStream stream, UnitGroupsSetting item)
        {
            // The version goes first so the reader can reject incompatible streams before parsing
            // groups.
            stream.Write(Version);
            stream.WriteArray(item.Groups, WriteUnitGroupInfo);
        }

        public void Write(SerializationStream stream, ISetting data)
        {
            // A setting of any other type arrives as null, and reading item.Groups then throws.
            Write(stream, data as UnitGroupsSetting);
        }

        /// <summary>
        /// Field order must match ReadUnitGroupInfo: Id, GroupName, then UnitIds as Int32 values.
        /// </summary>
        private void WriteUnitGroupInfo(SerializationStream stream, UnitGroupInfo group)
        {
            stream.Write(group.Id);
            stream.Write(group.GroupName);
            stream.WriteArray(group.UnitIds, stream.Write);
        }
    }
}
