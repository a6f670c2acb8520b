/*
 * Serializes a ReportColumnCollection behind a null marker as version 1 and a nullable array of
 * columns. It uses the field order ReportColumnsReader expects.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Reports.Settings.Serialization
{
    public class ReportColumnsWriter : ICustomWriter<ReportColumnCollection>
    {
        public static readonly int Version = 1;

        public void Write(SerializationStream stream, ReportColumnCollection reportColumns)
        {
            stream.WriteNullableClass(reportColumns, WriteReportColumns);
        }

        private static void WriteReportColumns(SerializationStream stream, ReportColumnCollection columns)
        {
            stream.Write(Version);
            // A null ReportColumns array is written as an empty array, so it reads back as an
            // empty collection.
            stream.WriteNullableArray(columns.ReportColumns ?? new ReportColumn[0], WriteReportColumn);
        }

        private static void WriteReportColumn(SerializationStream stream, ReportColumn column)
        {
            stream.Write(column.IsVisible);
            stream.Write(column.Name);
            stream.Write(column.Title);
        }
    }
}
