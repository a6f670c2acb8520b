/*
 * Deserializes a ReportColumnCollection in the layout ReportColumnsWriter produces: a null marker,
 * a version int that must equal 1, then a nullable array of columns.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Reports.Settings.Serialization
{
    public class ReportColumnsReader : ICustomReader<ReportColumnCollection>
    {
        public static readonly int Version = 1;

        public ReportColumnCollection Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadReportColumns);
        }

        private static ReportColumnCollection ReadReportColumns(DeserializationStream stream)
        {
            // Any version other than 1 raises SerializationException, so no older layouts are
            // accepted.
            var version = stream.ReadInt32();
            if (version != Version)
                throw new SerializationException();

            var columns = stream.ReadNullableArray(ReadReportColumn);
            return new ReportColumnCollection(columns);
        }

        private static ReportColumn ReadReportColumn(DeserializationStream stream)
        {
            // Reads the fields in the writer's order: visibility first, then name, then title.
            var isVisible = stream.ReadBoolean();
            var name = stream.ReadString();
            var title = stream.ReadString();
            return new ReportColumn(name, title, isVisible);
        }
    }
}
