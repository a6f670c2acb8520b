/*
 * Encodes auto-update data into a SerializationStream as the mirror of TerminalAutoUpdateReader.
 * Each public Write adds a null marker around the object, then private helpers emit fields in the
 * order the reader expects. TerminalAutoUpdateRepositoryHandler uses it to build Base64 replies,
 * and the HTTP repository registers it with its proxy.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Terminals.AutoUpdate.Dto;

namespace Scout.Plugins.Core.Terminals.AutoUpdate.Serialization
{
    public class TerminalAutoUpdateWriter : ICustomWriter<FirmwareDto>, ICustomWriter<VersionFirmwareDto>, ICustomWriter<TerminalAutoUpdatesDto>
    {
        #region ICustomWriter implementation

        public void Write(SerializationStream stream, FirmwareDto data)
        {
            stream.WriteNullableClass(data, WriteFirmware);
        }

        public void Write(SerializationStream stream, VersionFirmwareDto data)
        {
            stream.WriteNullableClass(data, WriteVersionFirmware);
        }

        public void Write(SerializationStream stream, TerminalAutoUpdatesDto data)
        {
            stream.WriteNullableClass(data, WriteTerminalAutoUpdates);
        }

        #endregion

        #region Methods

        private static void WriteFirmware(SerializationStream stream, FirmwareDto data)
        {
            // The dictionary is written as an array of key/value pairs, equipment code then
            // version, which is the shape ReadFirmwareDto turns back into a dictionary.
            stream.WriteArray(data.EquipmentsAndRecommendedFirmwares, WriteEquipmentAndRecommendedFirmware);
        }

        private static void WriteVersionFirmware(SerializationStream stream, VersionFirmwareDto data)
        {
            stream.Write(data.Version);
        }

        private static void WriteEquipmentAndRecommendedFirmware(SerializationStream stream, KeyValuePair<string, string> equipmentAndRecommendedFirmware)
        {
            stream.Write(equipmentAndRecommendedFirmware.Key);
            stream.Write(equipmentAndRecommendedFirmware.Value);
        }

        private static void WriteTerminalAutoUpdates(SerializationStream stream, TerminalAutoUpdatesDto data)
        {
            // AutoUpdates may be null, and the nullable array keeps that null for the reader.
            stream.WriteNullableArray(data.AutoUpdates, WriteTerminalAutoUpdate);
        }

        private static void WriteTerminalAutoUpdate(SerializationStream stream, TerminalAutoUpdateDto data)
        {
            WriteDeviceTypes(stream, data.DeviceTypes);
            WriteAutoUpdateRules(stream, data.Rules);
        }

        private static void WriteDeviceTypes(SerializationStream stream, DeviceType[] deviceTypes)
        {
            // Each device type is cast to one byte, matching the reader's byte-to-DeviceType cast.
            stream.WriteArray(deviceTypes, (sStream, deviceType) => sStream.Write((byte) deviceType));
        }

        private static void WriteAutoUpdateRules(SerializationStream stream, AutoUpdateRuleDto[] data)
        {
            // Rules are written as a non-nullable array, matching ReadArray in the reader.
            stream.WriteArray(data, WriteAutoUpdateRule);
        }

        private static void WriteAutoUpdateRule(SerializationStream stream, AutoUpdateRuleDto data)
        {
            stream.Write(data.Id);
            stream.Write(data.VersionToUpdate);
            // Null Conditions become an empty array, so the reader never sees null here; both null
            // and empty mean the rule matches any version.
            stream.WriteNullableArray(data.Conditions ?? new AutoUpdateConditionDto[0], WriteCondition);
        }

        private static void WriteCondition(SerializationStream stream, AutoUpdateConditionDto data)
        {
            // Both enums are narrowed to bytes to match the reader's single ReadByte per enum.
            stream.Write((byte)data.ConditionType);
            stream.Write((byte) data.VersionType);
            stream.Write(data.Version);
        }              

        #endregion
    }
}
