/*
 * Holds registration data for one report type. The per-culture descriptions are kept alongside the
 * values read once from the descriptor. Instances are built by the proxy's RegisterDescriptor and
 * by ReportDescriptorConverter.Convert, serialized inside a ReportDescriptorRegisterInfoRequest,
 * and returned by GetDescriptorInfo.
 */
using System.Collections.Generic;

using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Plugins.Core.Reports
{
    public class ReportDescriptorInfo
    {
        /// <summary>
        /// The constructor performs no checks, so any field may be null.
        /// </summary>
        public ReportDescriptorInfo(IReadOnlyDictionary<string, ReportDescription> descriptionsByCulture,
                                    bool isAvailalbleForQuickBuild,
                                    bool isAvailalbleForScheduling,
                                    ReportTargetInfoCollection targetInfo,
                                    ReportSettingsTemplate defaultSettingsTemplate,
                                    IReadOnlyList<ReportDataSourceType> availableSources)
        {
            DescriptionsByCulture = descriptionsByCulture;
            IsAvailalbleForQuickBuild = isAvailalbleForQuickBuild;
            IsAvailalbleForScheduling = isAvailalbleForScheduling;
            TargetInfo = targetInfo;
            DefaultSettingsTemplate = defaultSettingsTemplate;
            AvailableSources = availableSources;
        }

        /// <summary>
        /// The keys are culture names, for example "ru-RU" and "en-US" from the builders. A culture
        /// is absent when its description task did not complete or returned null, so the dictionary
        /// can be empty.
        /// </summary>
        public readonly IReadOnlyDictionary<string, ReportDescription> DescriptionsByCulture;
        public readonly bool IsAvailalbleForQuickBuild;
        public readonly bool IsAvailalbleForScheduling;
        public readonly ReportTargetInfoCollection TargetInfo;
        public readonly ReportSettingsTemplate DefaultSettingsTemplate;
        public readonly IReadOnlyList<ReportDataSourceType> AvailableSources;
      
    }
}
