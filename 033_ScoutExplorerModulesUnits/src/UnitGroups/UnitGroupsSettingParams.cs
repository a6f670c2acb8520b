/*
 * Carries which group, and optionally which unit, the unit-groups page is opened for.
 */
using System;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.Units.UnitGroups
{
    public class UnitGroupsSettingParams : ISettingParams
    {
        public Guid GroupId { get; set; }

        public int? UnitId { get; set; }
    }
}
