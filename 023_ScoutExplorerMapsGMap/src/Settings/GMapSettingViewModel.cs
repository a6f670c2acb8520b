/*
 * An editor view model that lists every registered map provider, sorted by name, each with a
 * checkbox state taken from the setting's VisibleItems. Changes flow upward from each item: its
 * IsChanged, IsBusy and IsValid are mirrored onto this view model, and toggling an item's
 * visibility rewrites the setting's VisibleItems.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Scout.Explorer.Maps.GMap.Registration;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Maps.GMap.Settings
{
	public class GMapSettingViewModel : SettingInfoViewModelBase
	{
		public GMapSettingViewModel(GMapSetting setting) : base(setting)
		{
			MapItems = new ObservableCollection<GMapItemViewModel>();
			foreach (var mapItem in MapProviderController.Instance.GetAll().OrderBy(x => x.GetName()))
			{				
				var item = new Model.GMapItem(mapItem);
				// Visibility is decided by provider Id membership. Ids in the setting that match
				// no registered provider get no row here and are dropped on the next rewrite.
				var isVisible = setting.VisibleItems.Contains(mapItem.MapProviderId);

				var mapItemViewModel = new GMapItemViewModel(item, isVisible);
				MapItems.Add(mapItemViewModel);

				mapItemViewModel.PropertyChanged += (s, e) =>
				                                    {
					                                    // Whichever item raised the flag last decides its
					                                    // value here. For example, one item reporting
					                                    // IsValid false marks the whole page invalid until
					                                    // some item raises IsValid again.
					                                    if (e.PropertyName == "IsChanged")
					                                    {
						                                    IsChanged = mapItemViewModel.IsChanged;
					                                    }

					                                    if (e.PropertyName == "IsBusy")
					                                    {
						                                    IsBusy = mapItemViewModel.IsBusy;
					                                    }

					                                    if (e.PropertyName == "IsValid")
					                                    {
						                                    IsValid = mapItemViewModel.IsValid;
					                                    }

					                                    if (e.PropertyName != "IsVisible")
					                                    {
													        return;
													    }

					                                    // Rebuilds the whole array from every row instead of
					                                    // patching it, so the stored order follows the
					                                    // name-sorted MapItems and rows without an Id are
					                                    // left out. This runs on the item's IsVisible event,
					                                    // before that item sets its own IsChanged.
					                                    GMapSetting.VisibleItems = MapItems.Where(itemViewModel => itemViewModel.IsVisible && itemViewModel.Id.HasValue).Select(itemViewModel => itemViewModel.Id.Value).ToArray();
				                                    };
			}
		}

		public ObservableCollection<GMapItemViewModel> MapItems { get; set; }
		
		public GMapSetting GMapSetting
		{
			get
			{
				return (GMapSetting)Setting;
			}
		}

	}	
}
