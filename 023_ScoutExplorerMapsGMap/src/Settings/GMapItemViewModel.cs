/*
 * Wraps one GMapItem for a settings list, passing its Id and Name through unchanged and keeping
 * its own visibility flag. Setting IsVisible to a new value raises the IsVisible notification
 * first and only then marks the item changed. Assigning the current value does nothing.
 */
using System;

using Scout.Explorer.Maps.GMap.Model;

using Scout.Infrastructure.Client;

namespace Scout.Explorer.Maps.GMap.Settings
{
	public class GMapItemViewModel : ViewModelBase
	{
		private readonly GMapItem _mapItem;

		private bool _isVisible;

		public GMapItemViewModel(GMapItem mapItem, bool isVisible)
		{
			_mapItem = mapItem;
			_isVisible = isVisible;
		}

		public Guid? Id
		{
			get
			{
				return _mapItem.Id;
			}
		}

		public string DisplayName
		{
			get
			{
				return _mapItem.Name;
			}
		}

		public bool IsVisible
		{
			get
			{
				return _isVisible;
			}

			set
			{
				if (_isVisible == value)
				{
					return;
				}

				_isVisible = value;
				RaisePropertyChanged(nameof(IsVisible));
				IsChanged = true;
			}
		}
	}
}
