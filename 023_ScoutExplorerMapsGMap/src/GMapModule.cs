/*
 * Connects a GMap-based map to the Scout host. Plug registers each basic map provider, routes GMap
 * tile requests through the system proxy with default credentials, creates the single Map
 * instance, and registers that map, its settings info and a settings-change handler. Start asks
 * for the current settings, and OnSettingChanged applies them to the map. Stop cancels tile
 * caching and saves the map's settings. UnPlug undoes Plug's registrations.
 */
namespace Scout.Explorer.Maps.GMap
{    
    using Infrastructure;
    using System;
	using System.Net;
	using Scout.Explorer.Maps.GMap.Registration;
	using Scout.Explorer.Maps.GMap.Settings;
    using Scout.Infrastructure.Client.Settings;
    using Scout.Infrastructure.Plugins;
    using Scout.Plugins.Map.Client;
    using Scout.Plugins.Map.Client.Settings;

    public class GMapModule : IPlugin
    {
		private Map _map;

        public ScoutId GetId()
        {
            return new ScoutId(Guid.Parse(Constants.PluginId), VersionHelper.CurrentAssemblyVersion);
        }

        public void Plug()
        {
			RegisterMaps();

			// This static proxy is shared by every GMap provider in the process.
			global::GMap.NET.MapProviders.GMapProvider.WebProxy = WebRequest.GetSystemWebProxy();
			global::GMap.NET.MapProviders.GMapProvider.WebProxy.Credentials = CredentialCache.DefaultNetworkCredentials;
			_map = new Map();
			MapsController.Instance.RegisterMap(_map);

			SettingsController.Instance.RegisterSettingsInfo(new GMapSettingInfo(_map));
			SettingsController.Instance.RegisterChangeHandler<GMapSetting>(OnSettingChanged);
		}

		private static void RegisterMaps()
		{
			foreach (var map in BasicMaps.GetMaps())
			{
				// A provider that fails to register is logged and skipped, so the remaining maps
				// still register.
				try
				{
					MapProviderController.Instance.Register(new MapRegistrationInfo(map.Key, map.Value));
				}
				catch (Exception ex)
				{
					Scout.Infrastructure.Logging.LogManager.ExceptionLog.Error(ex);
				}
			}
		}

        public void UnPlug()
        {
			SettingsController.Instance.UnregisterChangeHandler<GMapSetting>(OnSettingChanged);
			SettingsController.Instance.UnregisterSettingsInfo(GMapSetting.Id);
			MapsController.Instance.UnRegisterMap(_map);
			UnregisterMaps();
		}

		private void UnregisterMaps()
		{
			foreach (var map in BasicMaps.GetMaps())
			{
				MapProviderController.Instance.Unregister(map.Key);
			}
		}

        public void Start()
        {
			SettingsController.Instance.GetSettings<GMapSetting>(OnSettingChanged);
        }

        public  void Stop()
        {
			global::GMap.NET.Singleton<global::GMap.NET.GMaps>.Instance.CancelTileCaching();
			// _map is only assigned in Plug, so Stop must come after Plug.
			var setting = _map.GetSetting();
			SettingsController.Instance.FlushSettingsOnClose(setting);
		}

		private void OnSettingChanged(GMapSetting setting)
		{
			_map.SetSetting(setting);
		}
	}
}
