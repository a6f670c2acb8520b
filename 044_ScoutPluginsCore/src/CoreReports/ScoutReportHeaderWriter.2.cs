/*
 * Writes a report header through WriteNullableClass: begin and end dates, then title and user
 * name. ScoutReportHeaderReader reads them back in exactly this order.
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
            stream.Write(data.BeginDateTime);
            stream.Write(data.EndDateTime);
            stream.Write(data.Title);
            stream.Write(data.UserName);
        }
    }
}
