/*
 * Stores which map providers are listed and which one is selected, both as GMap.NET provider Ids,
 * and identifies itself to the settings system by a fixed GUID.
 */
using System;
using System.Linq;

using Scout.Plugins.Map.Client.Settings;

namespace Scout.Explorer.Maps.GMap.Settings
{
	public class GMapSetting : IMapSetting
	{
		private Guid[] _visibleItems;

		private Guid? _selectedMapItemId;

		/// <summary>
		/// By default, OpenStreetMap and the three Bing providers are visible and OpenStreetMap is
		/// selected.
		/// </summary>
		public GMapSetting()
		{
			_visibleItems = new[]
			                {
				                global::GMap.NET.MapProviders.GMapProviders.OpenStreetMap.Id,
				                global::GMap.NET.MapProviders.GMapProviders.BingMap.Id,
				                global::GMap.NET.MapProviders.GMapProviders.BingSatelliteMap.Id,
				                global::GMap.NET.MapProviders.GMapProviders.BingHybridMap.Id
			                };

			_selectedMapItemId = global::GMap.NET.MapProviders.GMapProviders.OpenStreetMap.Id;
		}

		public Guid[] VisibleItems
		{
			get
			{
				return _visibleItems;
			}

			set
			{
				_visibleItems = value;
			}
		}

		public Guid? SelectedMapItemId
		{
			get
			{
				return _selectedMapItemId;
			}

			set
			{
				_selectedMapItemId = value;
			}
		}

		public Scout.Infrastructure.Client.Settings.ISetting Clone()
		{
			// MemberwiseClone copies the nullable selected Id by value but shares the array
			// reference. Copying the array keeps element writes on one instance out of the other.
			// VisibleItems must not be null here, because ToArray throws on null.
			var clone = (GMapSetting)MemberwiseClone();
			clone.VisibleItems = VisibleItems.ToArray();
			return clone;
		}

		public Guid SettingId
		{
			get
			{
				return Id;
			}
		}

		/// <summary>
		/// Creates a new Guid on each call, always with the same value, so SettingId and every
		/// comparison against Id agree.
		/// </summary>
		public static Guid Id
		{
			get
			{
				return new Guid("E7618322-EF8F-4F40-84B8-B6F43D92434A");
			}
		}
	}
}
