/*
 * Builds the map settings page from every registered map setting. Init asks SettingsController for
 * the ids of all IMapSettingInfo settings, then requests their views and passes
 * OnSettingViewsInfoLoaded as the callback. Each view that is an IMapSettingViewInfo becomes a
 * MapItemViewModel. Its change, busy and valid flags are copied into the page on matching
 * notifications. SaveSettings saves every item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Explorer.Modules.Map.MapSettings;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.Map.MapSettings
{
	public sealed class MapsSettingViewModel : SettingInfoViewModelBase
	{
		private ObservableCollection<MapItemViewModel> _mapItems;

		public ObservableCollection<MapItemViewModel> MapItems
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _mapItems;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_mapItems = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MapsSettingViewModel(MapsSetting setting)
			: base(setting)
		{
			XI7o9RRkw1I6Plj98o.aiaawKLbNOQOxRpMCf.VhRB13rzVk2HF();
			// The collection exists, empty, before Init runs, and loaded items are only ever added
			// to it.
			MapItems = new ObservableCollection<MapItemViewModel>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Init()
		{
			InitializeMapItems();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeMapItems()
		{
			IEnumerable<Guid> enumerable = from item in SettingsController.Instance.GetSettingInfosOfType<Scout.Plugins.Map.Client.Settings.IMapSettingInfo>()
				select item.SettingId;
			Guid[] settingIds = enumerable.ToArray();
			SettingsController.Instance.GetSettingViewsInfo(settingIds, null, OnSettingViewsInfoLoaded);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SaveSettings()
		{
			foreach (MapItemViewModel mapItem in MapItems)
			{
				MapItemViewModel mapItem2 = mapItem;
				// The callback clears this item's IsBusy once saving calls back. Its arguments are
				// ignored.
				mapItem.SaveSetting(delegate
				{
					mapItem2.IsBusy = false;
				});
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSettingViewsInfoLoaded(SettingViewInfo[] views)
		{
			// Views that are not IMapSettingViewInfo are skipped, so only map pages get list
			// items.
			foreach (SettingViewInfo item in from item in views
				where item is Scout.Plugins.Map.Client.Settings.IMapSettingViewInfo
				select item)
			{
				MapItemViewModel mapItem = new MapItemViewModel(item);
				MapItems.Add(mapItem);
				// Subscribing after Add means notifications raised during construction are not
				// relayed.
				mapItem.PropertyChanged += delegate(object s, PropertyChangedEventArgs e)
				{
					if (e.PropertyName == fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(4324))
					{
						base.IsChanged = mapItem.IsChanged;
					}
					if (e.PropertyName == fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(4346))
					{
						base.IsBusy = mapItem.IsBusy;
					}
					if (e.PropertyName == fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(4362))
					{
						base.IsValid = mapItem.IsValid;
					}
				};
			}
		}
	}
}
