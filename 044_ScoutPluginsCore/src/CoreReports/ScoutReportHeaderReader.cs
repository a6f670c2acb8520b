/*
 * Reads a report header written by ScoutReportHeaderWriter: through ReadNullableClass, the two
 * dates come first, then title and user name, in the same order the writer uses.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.CoreReports
{
    public class ScoutReportHeaderReader : ICustomReader<ScoutReportHeader>
    {
        public ScoutReportHeader Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadMethod);
        }

        private ScoutReportHeader ReadMethod(DeserializationStream stream)
        {
            return new ScoutReportHeader
            {
                BeginDateTime = stream.ReadDateTime(),
                EndDateTime = stream.ReadDateTime(),
                Title = stream.ReadString(),
                UserName = stream.ReadString()
            };
        }
    }
}
