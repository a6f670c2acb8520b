using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Reports.Settings.Serialization
{
    /// <summary>
    /// Always writes format 5, the layout read by ReadTemplatesSettingV5.
    /// </summary>
    public class ReportSettingsTemplatesCollectionWriter : ICustomWriter<ReportSettingsTemplatesCollection>
    {
        private readonly ReportSettingsTemplateWriter _reportSettingsTemplateWriter = new ReportSettingsTemplateWriter();

        private const int Version = 5;

        public void Write(SerializationStream stream, ReportSettingsTemplatesCollection collection)
        {
            stream.Write(Version);
            stream.WriteArray(collection.Templates, _reportSettingsTemplateWriter.Write);

            // Keys and Values of one unmodified dictionary enumerate in matching order, which
            // keeps the two arrays paired. A null map is written as two empty arrays.
            var keys = collection.QuickBuildDefaultTemplateIds?.Keys;
            var values = collection.QuickBuildDefaultTemplateIds?.Values;
            // Keys and values go out as two parallel arrays, not as pairs.
            stream.WriteArray(keys, stream.Write);
            stream.WriteArray(values, stream.Write);
        }
    }
}
