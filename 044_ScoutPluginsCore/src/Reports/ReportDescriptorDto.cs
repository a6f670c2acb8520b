/*
 * Holds a copy of one descriptor's values for serialization, taken by calling each of its getters
 * once. The handler sends it as the reply to "GetDescriptor" and "GetAllReports", and the proxy
 * wraps a received instance in a RawReportDescriptor.
 */
using System;
using System.Collections.Generic;

using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Plugins.Core.Reports
{
    internal class ReportDescriptorDto
    {
        /// <summary>
        /// The parameterless constructor leaves every property at its default, so a reader can
        /// create the object and then fill the settable properties.
        /// </summary>
        public ReportDescriptorDto()
        {
        }

        /// <summary>
        /// A null descriptor throws. Unlike ReportDescriptorInfo, this DTO holds one
        /// ReportDescription, read under whatever culture the calling thread has.
        /// </summary>
        public ReportDescriptorDto(IReportDescriptor descriptor)
        {
            if(descriptor == null)
                throw new ArgumentNullException("descriptor");

            ReportTargetInfo = descriptor.GetReportTargetInfo();
            ReportDefaultTemplate = descriptor.GetReportDefaultTemplate();
            IsAvailalbleForQuickBuild = descriptor.IsAvailalbleForQuickBuild();
            IsAvailalbleForScheduling = descriptor.IsAvailalbleForScheduling();
            ReportDescription = descriptor.GetReportDescription();
            AvailablDataSourceTypes = descriptor.GetAvailableSourceTypes();
        }

        #region Properties
        
        public ReportTargetInfoCollection ReportTargetInfo { get; set; }
        public ReportSettingsTemplate ReportDefaultTemplate { get; set; }
        public bool IsAvailalbleForQuickBuild { get; set; }
        public bool IsAvailalbleForScheduling { get; set; }
        public ReportDescription ReportDescription { get; set; }
        public IReadOnlyList<ReportDataSourceType> AvailablDataSourceTypes { get; set; }

        #endregion
    }
}
