using System;

namespace Scout.Explorer.Modules.OnlineData.GridProfilesSettings
{
    /// <summary>
    /// Define additional settings for data group.<br/>
    /// This can overrides global settings such as Auto Update Schedule
    /// </summary>
    public class GridGroupSettings
    {
        /// <summary>
        /// Specific group Id
        /// </summary>
        public Guid GroupId { get; private set; }
        /// <summary>
        /// Group auto update period. If null - take global settings
        /// </summary>
        public TimeSpan? AutoUpdatePeriod { get; private set; }

        /// <summary>
        /// Both values are set only here; the class has no public setters, so one instance can be
        /// shared between copies of the setting.
        /// </summary>
        public GridGroupSettings(Guid groupId, TimeSpan? autoUpdatePeriod)
        {
            GroupId = groupId;
            AutoUpdatePeriod = autoUpdatePeriod;
        }
    }
}
