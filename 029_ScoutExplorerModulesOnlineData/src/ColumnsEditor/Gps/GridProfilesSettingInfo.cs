/*
 * Describes the grid profiles setting to the settings infrastructure: its identifier and type, the
 * reader and writer that serialize it, a default instance, and the view info used to edit it.
 * GetReader returns a GridProfilesSettingReader, whose Read rebuilds the setting from a stream.
 * Each method call creates new objects, so callers share no state here apart from the
 * IsInDefaultView flag.
 */
using System;
using Scout.Explorer.Modules.OnlineData.GridProfilesSettings;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;
using System.Runtime.CompilerServices;

namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor.Gps
{
    public class GridProfilesSettingInfo : ISettingInfo
    {
        private bool _isInDefaultView;

		public Guid SettingId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return GridProfilesSetting.Id; }
		}

		public bool IsInDefaultView
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _isInDefaultView; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _isInDefaultView = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ICustomReader<ISetting> GetReader()
		{
			return new GridProfilesSettingReader();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ICustomWriter<ISetting> GetWriter()
		{
			return new GridProfileSettingWriter();
		}

		public Type SettingsType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return typeof (GridProfilesSetting); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SettingViewInfo GetSettingViewInfo(ISetting setting, ISettingParams settingParams = null)
		{
			// A null setting is replaced by a new default GridProfilesSetting, so the view always
			// gets an object. A non-null setting of another type becomes null through the as cast.
			if (setting == null)
				return new GridProfilesSettingViewInfo(new GridProfilesSetting(), settingParams);
			return new GridProfilesSettingViewInfo(setting as GridProfilesSetting, settingParams);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ISetting GetDefaultSettings()
		{
			return new GridProfilesSetting();
		}
	}
}
