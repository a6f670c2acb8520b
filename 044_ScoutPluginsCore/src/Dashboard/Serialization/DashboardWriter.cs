/*
 * Writes dashboard report descriptors to a binary stream for DashboardReader to read back. Each
 * public Write puts the version byte first, then either one nullable descriptor or an array of
 * them. Every descriptor is written field by field through the shared report writers, followed by
 * its source types at one byte each.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Reports.Settings.Serialization;
using Scout.Plugins.Core.Reports.Targets.Serialization;

namespace Scout.Plugins.Core.Dashboard.Serialization
{
    public class DashboardWriter : ICustomWriter<DashboardReportDescriptor>, ICustomWriter<ICollection<DashboardReportDescriptor>>, ICustomWriter<DashboardReportDescriptor[]>
    {
        private static readonly ReportTargetsWriter ReportTargetsWriter = new ReportTargetsWriter();
        private static readonly ReportDescriptionWriter ReportDescriptionWriter = new ReportDescriptionWriter();
        private static readonly ReportSettingsTemplateWriter ReportSettingsTemplateWriter = new ReportSettingsTemplateWriter();
        /// <summary>
        /// Written ahead of every payload. DashboardReader rejects any value other than 1, so
        /// changing this value needs a matching reader change.
        /// </summary>
        private const byte Version = 1;

        /// <summary>
        /// Must stay in step with ReadDashboardReportDescriptor: targets, settings template, the
        /// two flags, description, then source types.
        /// </summary>
        private void WriteDashboardReportDescriptor(SerializationStream stream, DashboardReportDescriptor data)
        {
            ReportTargetsWriter.Write(stream, data.ReportTargetInfos);
            ReportSettingsTemplateWriter.Write(stream, data.DefaultReportSettingsTemplate);
            stream.Write(data.IsAvailalbleForQuickBuild);
            stream.Write(data.IsAvailalbleForScheduling);
            ReportDescriptionWriter.Write(stream, data.ReportDescription);
            stream.WriteCollection(data.AvailableSourceTypes, WriteReportDataSourceType);
        }

        private void WriteReportDataSourceType(SerializationStream stream, ReportDataSourceType dataSourceType)
        {
            stream.Write((byte)dataSourceType);
        }

        public void Write(SerializationStream stream, DashboardReportDescriptor data)
        {
            stream.Write(Version);
            stream.WriteNullableClass(data, WriteDashboardReportDescriptor);
        }

        /// <summary>
        /// The collection overload and the array overload both write the version byte and then call
        /// WriteArray, matching the reader's array layout.
        /// </summary>
        public void Write(SerializationStream stream, ICollection<DashboardReportDescriptor> data)
        {
            stream.Write(Version);
            stream.WriteArray(data, WriteDashboardReportDescriptor);
        }

        public void Write(SerializationStream stream, DashboardReportDescriptor[] data)
        {
            stream.Write(Version);
            stream.WriteArray(data, WriteDashboardReportDescriptor);
        }
    }
}
