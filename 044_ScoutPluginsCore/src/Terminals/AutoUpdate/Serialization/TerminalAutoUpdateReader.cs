/*
 * Decodes auto-update data from a DeserializationStream, from the recommended-firmware map down
 * through the nested rule sets to single conditions. Each public entry point reads a null marker
 * first, then hands off to a private reader that pulls fields in a fixed order. That order must
 * match TerminalAutoUpdateWriter field for field, because values are read by position only.
 */
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Terminals.AutoUpdate.Dto;

namespace Scout.Plugins.Core.Terminals.AutoUpdate.Serialization
{
    /// <summary>
    /// The Read methods are explicit interface implementations, so callers reach them only through
    /// ICustomReader&lt;T&gt;.
    /// </summary>
    public class TerminalAutoUpdateReader: ICustomReader<FirmwareDto>, ICustomReader<VersionFirmwareDto>, ICustomReader<TerminalAutoUpdatesDto>
    {
        #region ICustomReader implementation
        FirmwareDto ICustomReader<FirmwareDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadFirmwareDto);
        }

        VersionFirmwareDto ICustomReader<VersionFirmwareDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadVersionFirmwareDto);
        }

        TerminalAutoUpdatesDto ICustomReader<TerminalAutoUpdatesDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadTerminalAutoUpdates);
        }

        #endregion

        #region Methods

        private static FirmwareDto ReadFirmwareDto(DeserializationStream stream)
        {       
            // Pairs arrive as an array of equipment code followed by version, and ToDictionary
            // throws if an equipment code repeats.
            var equipmentsAndSoftwares = stream.ReadArray(ReadEquipmentAndRecommendedFirmware);
            var equipmentsAndSoftwaresDictionary = equipmentsAndSoftwares.ToDictionary(e =>  e.Key, e => e.Value);
            return new FirmwareDto { EquipmentsAndRecommendedFirmwares = equipmentsAndSoftwaresDictionary };
        }

        private static VersionFirmwareDto ReadVersionFirmwareDto(DeserializationStream stream)
        {
            var version = stream.ReadString();
            return new VersionFirmwareDto { Version = version };
        }

        private static KeyValuePair<string, string> ReadEquipmentAndRecommendedFirmware(DeserializationStream stream)
        {
            var equipmentCode = stream.ReadString();
            var softwareVersion = stream.ReadString();
            return new KeyValuePair<string, string>(equipmentCode, softwareVersion);
        }

        private static TerminalAutoUpdatesDto ReadTerminalAutoUpdates(DeserializationStream stream)
        {
            // A null rule-set list stays null, and TerminalAutoUpdatesDto.IsNeedUpdateFirmware
            // then returns false.
            var autoUpdates = stream.ReadNullableArray(ReadTerminalAutoUpdate);
            return new TerminalAutoUpdatesDto { AutoUpdates = autoUpdates };
        }

        private static TerminalAutoUpdateDto ReadTerminalAutoUpdate(DeserializationStream stream)
        {
            // Device types come as a raw byte array, and the rules follow as a non-nullable array.
            var deviceTypes = ConvertToDataType(stream.ReadByteArray());
            var rules = stream.ReadArray(ReadAutoUpdateRule);
            return new TerminalAutoUpdateDto { DeviceTypes = deviceTypes, Rules = rules};
        }

        /// <summary>
        /// Casts each byte straight to DeviceType without checking that it is a defined member, so
        /// a byte with no named member still yields a DeviceType value.
        /// </summary>
        private static DeviceType[] ConvertToDataType(byte[] array)
        {
            var convertedArray = new DeviceType[array.Length];
            for (var i = 0; i < array.Length; i++)
            {
                convertedArray[i] = (DeviceType)array[i];
            }
            return convertedArray;
        }

        private static AutoUpdateRuleDto ReadAutoUpdateRule(DeserializationStream stream)
        {
            var ruleId = stream.ReadInt32();
            var versionToUpdate = stream.ReadString();
            // Conditions may be null here, but the writer sends null Conditions as an empty array,
            // so data it wrote reads back as empty rather than null.
            var conditions = stream.ReadNullableArray(ReadCondition);

            return new AutoUpdateRuleDto {Id = ruleId, VersionToUpdate = versionToUpdate, Conditions = conditions};
        }

        private static AutoUpdateConditionDto ReadCondition(DeserializationStream stream)
        {
            // Each enum field takes one byte, read in this order: condition type, then version
            // type, then the version string.
            var conditionType = (ConditionType)stream.ReadByte();
            var versionType = (VersionType)stream.ReadByte();
            var version = stream.ReadString();

            return new AutoUpdateConditionDto { ConditionType = conditionType, VersionType = versionType, Version = version };
        }

        #endregion
    }
}
