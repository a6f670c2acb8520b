/*
 * Carries the parameters handed to a settings view: a selected group identifier and an array of
 * unit group view models. Both are plain auto-properties with no logic of their own.
 */
using System;

using Scout.Infrastructure.Client.Settings;
using System.Runtime.CompilerServices;

namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor.Gps
{
    public class GridProfileSettingParams : ISettingParams
    {
		public Guid SelectedGroupId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		public Scout.Plugins.Core.Client.Units.UnitGroupViewModel[] UnitGroups
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}
	}
}
