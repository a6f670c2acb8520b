using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Reports.Settings
{
    /// <summary>
    /// Either property may be null; the V1 to V3 readers never set the default template map.
    /// </summary>
    public class ReportSettingsTemplatesCollection
    {
        public ReportSettingsTemplate[] Templates
        {
            get;
            set;
        }
        /// <summary>
        /// Maps a key id to a default template id for quick builds.
        /// </summary>
        public Dictionary<Guid, Guid> QuickBuildDefaultTemplateIds
        {
            get;
            set;
        }
    }
}
