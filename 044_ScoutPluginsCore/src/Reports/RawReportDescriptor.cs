/*
 * Adapts a ReportDescriptorDto to IReportDescriptor. The constructor reads the DTO's six
 * properties once into readonly fields, and each getter returns its stored value unchanged.
 * Because the properties are read only at construction, reassigning them on the DTO afterwards
 * does not change the descriptor.
 */
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Reports
{
    internal class RawReportDescriptor : IReportDescriptor
    {
        private readonly ReportTargetInfoCollection _reportTargetInfos;

        private readonly ReportSettingsTemplate _reportSettingsTemplate;

        private readonly bool _isAvailalbleForQuickBuild;

        private readonly bool _isAvailalbleForScheduling;

        private readonly ReportDescription _reportDescription;

        private readonly IReadOnlyList<ReportDataSourceType> _availableDataSourceTypes;

        public RawReportDescriptor(ReportDescriptorDto dto)
        {
            // A null DTO is rejected up front. Its individual properties are not checked, so any
            // getter can return null if the DTO held null.
            if (dto == null)
            {
                throw new ArgumentNullException("dto");
            }

            _reportTargetInfos = dto.ReportTargetInfo;
            _reportSettingsTemplate = dto.ReportDefaultTemplate;
            _isAvailalbleForQuickBuild = dto.IsAvailalbleForQuickBuild;
            _isAvailalbleForScheduling = dto.IsAvailalbleForScheduling;
            _reportDescription = dto.ReportDescription;
            _availableDataSourceTypes = dto.AvailablDataSourceTypes;
        }

        public ReportTargetInfoCollection GetReportTargetInfo()
        {
            return _reportTargetInfos;
        }

        public ReportSettingsTemplate GetReportDefaultTemplate()
        {
            return _reportSettingsTemplate;
        }

        public bool IsAvailalbleForQuickBuild()
        {
            return _isAvailalbleForQuickBuild;
        }

        public bool IsAvailalbleForScheduling()
        {
            return _isAvailalbleForScheduling;
        }

        public ReportDescription GetReportDescription()
        {
            return _reportDescription;
        }

        /// <summary>
        /// Returns the list taken from the DTO's AvailablDataSourceTypes as it was at construction.
        /// </summary>
        public IReadOnlyList<ReportDataSourceType> GetAvailableSourceTypes()
        {
            return _availableDataSourceTypes;
        }
    }
}
