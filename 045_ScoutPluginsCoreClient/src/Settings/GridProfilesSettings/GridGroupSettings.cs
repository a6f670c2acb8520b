/*
 * Pairs a group id with an optional auto-update period, both fixed at construction; a null period
 * stays null.
 */
using System;

namespace Scout.Plugins.Core.Client.Settings.GridProfilesSettings
{
    public class GridGroupSettings
    {

        public Guid GroupId { get; private set; }
        public TimeSpan? AutoUpdatePeriod { get; private set; }

        public GridGroupSettings(Guid groupId, TimeSpan? autoUpdatePeriod)
        {
            GroupId = groupId;
            AutoUpdatePeriod = autoUpdatePeriod;
        }
    }
}
