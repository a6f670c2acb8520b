/*
 * Reads dashboard report descriptors, singly or as an array, from the binary format
 * DashboardWriter produces. Each entry point first requires a version byte equal to 1 and throws
 * SerializationException otherwise. After that, each descriptor is read field by field through the
 * shared report target, settings template and description readers, in the writer's order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;
using Scout.Plugins.Core.Reports.Targets;
using Scout.Plugins.Core.Reports.Targets.Serialization;

namespace Scout.Plugins.Core.Dashboard.Serialization
{
    public class DashboardReader : ICustomReader<DashboardReportDescriptor>, ICustomReader<ICollection<DashboardReportDescriptor>>, ICustomReader<DashboardReportDescriptor[]>
    {
        /// <summary>
        /// Static readers shared by all instances. The targets reader and the settings template
        /// reader are built with supportMultipleTargets and supportMultipleLogSources set to false.
        /// </summary>
        private static readonly ReportTargetsReader ReportTargetsReader = new ReportTargetsReader(supportMultipleTargets: false);
        private static readonly ReportDescriptionReader ReportDescriptionReader = new ReportDescriptionReader();
        private static readonly ReportSettingsTemplateReader ReportSettingsTemplateReader = new ReportSettingsTemplateReader(supportMultipleLogSources: false);

        public DashboardReportDescriptor Read(DeserializationStream stream)
        {
            if (stream.ReadByte() != 1) throw new SerializationException();

            return stream.ReadNullableClass(ReadDashboardReportDescriptor);
        }

        /// <summary>
        /// The field order is fixed: targets, settings template, quick-build flag, scheduling flag,
        /// description, then the source type collection. Changing it here without the same change
        /// in DashboardWriter breaks every payload it sends.
        /// </summary>
        private DashboardReportDescriptor ReadDashboardReportDescriptor(DeserializationStream stream)
        {
            var reportTargetInfos = ((ICustomReader<ReportTargetInfoCollection>)ReportTargetsReader).Read(stream);
            var defaultReportSettingsTemplate = ((ICustomReader<ReportSettingsTemplate>)ReportSettingsTemplateReader).Read(stream);
            bool isAvailalbleForQuickBuild = stream.ReadBoolean();
            bool isAvailalbleForScheduling = stream.ReadBoolean();
            var reportDescription = ((ICustomReader<ReportDescription>)ReportDescriptionReader).Read(stream);
            var availableSourceTupes = stream.ReadCollection(ReadReportDataSourceType);

            return new DashboardReportDescriptor(reportTargetInfos, defaultReportSettingsTemplate, isAvailalbleForQuickBuild, isAvailalbleForScheduling, reportDescription, availableSourceTupes);
        }

        /// <summary>
        /// Each data source type is a single byte on the wire and is cast straight back to the enum
        /// with no range check.
        /// </summary>
        private ReportDataSourceType ReadReportDataSourceType(DeserializationStream stream)
        {
            return (ReportDataSourceType)stream.ReadByte();
        }

        /// <summary>
        /// The collection form reads the same array layout as the array form and returns the array
        /// itself, since arrays implement ICollection.
        /// </summary>
        ICollection<DashboardReportDescriptor> ICustomReader<ICollection<DashboardReportDescriptor>>.Read(DeserializationStream stream)
        {
            if (stream.ReadByte() != 1) throw new SerializationException();

            return stream.ReadArray(ReadDashboardReportDescriptor);
        }

        DashboardReportDescriptor[] ICustomReader<DashboardReportDescriptor[]>.Read(DeserializationStream stream)
        {
            if (stream.ReadByte() != 1) throw new SerializationException();

            return stream.ReadArray(ReadDashboardReportDescriptor);
        }
    }
}
