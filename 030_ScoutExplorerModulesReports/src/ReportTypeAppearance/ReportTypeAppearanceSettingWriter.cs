/*
 * Writes the appearance setting to a stream, always tagged as version 2, the newer of the two
 * layouts the reader understands.
 */
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

namespace Scout.Explorer.Modules.Reports.ReportTypeAppearance
{
    public class ReportTypeAppearanceSettingWriter : ICustomWriter<ReportTypeAppearanceSetting>, ICustomWriter<ISetting>
    {
        /// <summary>
        /// Raising this needs a matching case in ReportTypeAppearanceSettingReader, whose version
        /// switch returns null for versions it does not know.
        /// </summary>
        private const byte settingsVersion = 2;

        public void Write(SerializationStream stream, ReportTypeAppearanceSetting data)
        {
            stream.WriteNullableClassWithVersion(data, settingsVersion, WriteSetting);
        }

        /// <summary>
        /// A setting of any other type is passed on as null through the as cast.
        /// </summary>
        public void Write(SerializationStream stream, ISetting data)
        {
            stream.WriteNullableClassWithVersion(data as ReportTypeAppearanceSetting, settingsVersion, WriteSetting);
        }

        private void WriteSetting(SerializationStream stream, ReportTypeAppearanceSetting setting)
        {
            // A null appearance array is written as an empty array.
            stream.WriteNullableArray(setting.ReportTypeAppearances ?? new ReportTypeAppearanceItem[0], WriteReportTypeAppearanceItem);
        }

        private void WriteReportTypeAppearanceItem(SerializationStream stream, ReportTypeAppearanceItem appearance)
        {
            stream.Write(appearance.IsVisible);
            stream.Write(appearance.OrderNumber);
            stream.Write(appearance.ReportTypeId);
            stream.Write((byte)appearance.ReportDataSourceType);
        }
    }
}
