/*
 * Reads the scheduler mail content setting. Both reader interfaces share one version switch, which
 * knows only version 1 and yields null for any other. Version 1 holds an optional default template
 * Guid followed by a nullable array of templates.
 */
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

namespace Scout.Explorer.Modules.Reports.SchedulerMailContentSettings
{
    public class SchedulerMailContentSettingReader : ICustomReader<SchedulerMailContentSetting>, ICustomReader<ISetting>
    {
        SchedulerMailContentSetting ICustomReader<SchedulerMailContentSetting>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadSettingWithVersion);
        }

        ISetting ICustomReader<ISetting>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadSettingWithVersion);
        }

        private SchedulerMailContentSetting ReadSettingWithVersion(DeserializationStream stream, byte version)
        {
            switch (version)
            {
                case 1: return ReadSettingV1(stream);
                default: return null;
            }
        }

        private SchedulerMailContentSetting ReadSettingV1(DeserializationStream stream)
        {
            // The optional Guid is read first, in the same order as
            // SchedulerMailContentSettingWriter.WriteSetting writes it.
            var defaultTemplateId = stream.ReadNullable(stream.ReadGuid);
            var templates = stream.ReadNullableArray(_ReadReportTemplateV1);

            return new SchedulerMailContentSetting { DefaultTemplateId = defaultTemplateId, MailTemplates = templates };
        }

        /// <summary>
        /// Reads id, name, custom-body flag and body in that order, matching WriteTemplate. The
        /// body is read even when the flag is false.
        /// </summary>
        private SchedulerMailContentTemplate _ReadReportTemplateV1(DeserializationStream stream)
        {
            var id = stream.ReadGuid();
            var name = stream.ReadString();
            var useCustomMailBody = stream.ReadBoolean();
            var customMailBody = stream.ReadString();

            return new SchedulerMailContentTemplate(id, name, useCustomMailBody, customMailBody);
        }
    }
}
