/*
 * Writes the scheduler mail content setting tagged as version 1: an optional default template
 * Guid, then the template array, each template as id, name, flag and body.
 */
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

namespace Scout.Explorer.Modules.Reports.SchedulerMailContentSettings
{
    public class SchedulerMailContentSettingWriter : ICustomWriter<SchedulerMailContentSetting>, ICustomWriter<ISetting>
    {
        private const byte settingsVersion = 1;

        public void Write(SerializationStream stream, SchedulerMailContentSetting data)
        {
            stream.WriteNullableClassWithVersion(data, settingsVersion, WriteSetting);
        }

        /// <summary>
        /// A setting of another type is passed on as null through the as cast.
        /// </summary>
        public void Write(SerializationStream stream, ISetting data)
        {
            stream.WriteNullableClassWithVersion(data as SchedulerMailContentSetting, settingsVersion, WriteSetting);
        }

        private void WriteSetting(SerializationStream stream, SchedulerMailContentSetting setting)
        {
            // Nothing here checks that DefaultTemplateId names one of the templates in
            // MailTemplates.
            stream.WriteNullable(setting.DefaultTemplateId, stream.Write);
            // A null template list is written as an empty array.
            stream.WriteNullableArray(setting.MailTemplates ?? new SchedulerMailContentTemplate[0], WriteTemplate);
        }

        private void WriteTemplate(SerializationStream stream, SchedulerMailContentTemplate template)
        {
            stream.Write(template.Id);
            stream.Write(template.Name);
            stream.Write(template.UseCustomMailBody);
            stream.Write(template.CustomMailBody);
        }
    }
}
