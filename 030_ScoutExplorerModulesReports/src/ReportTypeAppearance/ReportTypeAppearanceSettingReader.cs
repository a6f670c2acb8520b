/*
 * Reads the appearance setting back from a versioned stream. Both reader interfaces go through the
 * same version switch, which picks the item layout for that version. Version 1 items hold
 * visibility, order and Guid; version 2 adds one byte for the data source kind. Any other version
 * yields null instead of throwing.
 */
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;

namespace Scout.Explorer.Modules.Reports.ReportTypeAppearance
{
    public class ReportTypeAppearanceSettingReader : ICustomReader<ReportTypeAppearanceSetting>, ICustomReader<ISetting>
    {
        ReportTypeAppearanceSetting ICustomReader<ReportTypeAppearanceSetting>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion<ReportTypeAppearanceSetting>(_ReadSettingWithVersion);
        }

        ISetting ICustomReader<ISetting>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion<ReportTypeAppearanceSetting>(_ReadSettingWithVersion);
        }

        /// <summary>
        /// The version is handed in along with the class data. A new writer version needs its own
        /// case here, or data written with it reads back as null.
        /// </summary>
        private ReportTypeAppearanceSetting _ReadSettingWithVersion(DeserializationStream stream, byte version)
        {
            switch (version)
            {
                case 1: return _ReadSettingV1(stream);
                case 2: return _ReadSettingV2(stream);
                default: return null;
            }
        }

        /// <summary>
        /// Version 1 stored no data source kind, so every item read from it gets
        /// ReportDataSourceType.Unknown.
        /// </summary>
        private ReportTypeAppearanceSetting _ReadSettingV1(DeserializationStream stream)
        {
            var appearances = stream.ReadNullableArray(_ReadReportTypeAppearanceItemV1);
            return new ReportTypeAppearanceSetting { ReportTypeAppearances = appearances };
        }

        private ReportTypeAppearanceSetting _ReadSettingV2(DeserializationStream stream)
        {
            var appearances = stream.ReadNullableArray(_ReadReportTypeAppearanceItemV2);
            return new ReportTypeAppearanceSetting { ReportTypeAppearances = appearances };
        }

        private ReportTypeAppearanceItem _ReadReportTypeAppearanceItemV1(DeserializationStream stream)
        {
            var isVisible = stream.ReadBoolean();
            var order = stream.ReadInt32();
            var guid = stream.ReadGuid();
            return new ReportTypeAppearanceItem(guid, isVisible, order, ReportDataSourceType.Unknown);
        }

        /// <summary>
        /// Field order must match WriteReportTypeAppearanceItem exactly: bool, Int32, Guid, then
        /// one byte. Reading in any other order misaligns every item that follows.
        /// </summary>
        private ReportTypeAppearanceItem _ReadReportTypeAppearanceItemV2(DeserializationStream stream)
        {
            var isVisible = stream.ReadBoolean();
            var order = stream.ReadInt32();
            var guid = stream.ReadGuid();
            // The byte is cast back to the enum as is, so only kinds whose values fit in one byte
            // come back unchanged.
            var sourceType = (ReportDataSourceType)stream.ReadByte();
            return new ReportTypeAppearanceItem(guid, isVisible, order, sourceType);
        }
    }
}
