/*
 * Serializes a report header by handing WriteMethod to the stream's nullable-class writer, which
 * emits begin time, end time, title and user name.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.CoreReports
{
    public class ScoutReportHeaderWriter : ICustomWriter<ScoutReportHeader>
    {
        public void Write(SerializationStream stream, ScoutReportHeader data)
        {
            stream.WriteNullableClass(data, WriteMethod);
        }

        private void WriteMethod(SerializationStream stream, ScoutReportHeader data)
        {
            // The order of these four writes fixes the layout of the written record.
            stream.Write(data.BeginDateTime);
            stream.Write(data.EndDateTime);
            stream.Write(data.Title);
            stream.Write(data.UserName);
        }
    }
}
