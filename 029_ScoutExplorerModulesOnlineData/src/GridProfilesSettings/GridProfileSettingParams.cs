/*
 * Carries the unit groups and the id of the group to preselect into the grid profiles settings
 * page, whose constructor reads both when it builds its view model.
 */
using System;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client.Settings;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Explorer.Modules.OnlineData.GridProfilesSettings
{
    public class GridProfileSettingParams : ISettingParams
    {
        public Guid SelectedGroupId { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

        public UnitGroupViewModel[] UnitGroups { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
    }
}
