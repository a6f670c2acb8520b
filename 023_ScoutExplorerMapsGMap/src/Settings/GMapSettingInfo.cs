/*
 * Describes GMapSetting to the settings infrastructure: its Id, its runtime type, its default
 * value, the reader and writer used to persist it, and the view used to edit it.
 */
using System;

using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Map.Client.Settings;

using Map = Scout.Explorer.Maps.GMap.Map;
using ISetting = Scout.Infrastructure.Client.Settings.ISetting;

namespace Scout.Explorer.Maps.GMap.Settings
{
	public class GMapSettingInfo : ISettingInfo, IMapSettingInfo
	{
	    private readonly Map _map;

		public GMapSettingInfo(Map map)
		{			
		    _map = map;
	    }

		public Guid SettingId
		{
			get
			{
				return GMapSetting.Id;
			}
		}

		#region MapViewInfo

		public bool IsInDefaultView { get; set; }

		#endregion

		public ICustomReader<ISetting> GetReader()
		{
			return new SettingReader();
		}

		public ICustomWriter<ISetting> GetWriter()
		{
			return new SettingWriter();
		}

		public Type SettingsType
		{
			get
			{
				return typeof(GMapSetting);
			}
		}

		/// <summary>
		/// A null setting yields a view over fresh defaults. Otherwise, if the setting is a
		/// GMapSetting and a map with a selected item was supplied, that item's Id is written into
		/// the passed-in setting object itself before the view is built. The editor then opens on
		/// what the map currently shows.
		/// </summary>
		public SettingViewInfo GetSettingViewInfo(ISetting setting, ISettingParams settingParams = null)
		{
			if (setting == null)
			{
				return new GMapSettingViewInfo(new GMapSetting());
			}

			var map = setting as GMapSetting;

		    var selectedMapItem = _map?.SelectedMapItem;
            if (map != null && selectedMapItem != null)
            {
                map.SelectedMapItemId = selectedMapItem.Id;
            }

		    return new GMapSettingViewInfo(map);
		}

		public ISetting GetDefaultSettings()
		{
			return new GMapSetting();
		}
	}
}
