/*
 * Presents a geozone group or a single geozone as one node of a UI tree, where a group node holds
 * child nodes for the group's zones. The public constructor builds a group node, subscribes to the
 * group's property and collection changes, and creates a child for each zone through
 * CreateItemViewModel, which picks min/max bounds by zone type. Zone nodes forward their zone's
 * property changes and take edit, delete and comment permissions from their parent group node.
 * Most properties read and write through to whichever of Group or Zone is set. Load reloads a
 * group asynchronously and rebuilds the children on the UI thread when the zone collection
 * instance was replaced.
 */
using Scout.Infrastructure.Client;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Scout.Infrastructure.Client.Async;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.GeoZones;
using Scout.Plugins.Core.Client.GeoZones;
using System.ComponentModel;

namespace Scout.Explorer.Modules.GeoZones.Controller
{
	public class GeoZonesControllerItemViewModel : ViewModelBase
	{
		/// <summary>
		/// With the next field, bounds handed to Corridor children as ThicknessMin/ThicknessMax;
		/// null leaves that side unbounded.
		/// </summary>
		private readonly double? _minCorridorThicknnes;
		private readonly double? _maxCorridorThicknnes;
		/// <summary>
		/// With the next field, bounds handed to Poi children through the same
		/// ThicknessMin/ThicknessMax properties.
		/// </summary>
		private readonly double? _minPoiRadius;
		private readonly double? _maxPoiRadius;
		/// <summary>
		/// Passed to Group.Load; a null constructor argument becomes an empty dictionary, so Load
		/// never receives null.
		/// </summary>
		private readonly IDictionary<int, GeoZoneViewModel> _existGeoZones;

		public GeoZonesControllerItemViewModel(GeoZoneGroupViewModel geoZoneGroup, IDictionary<int, GeoZoneViewModel> existGeoZones,
			double? minCorridorThicknnes = null, double? maxCorridorThicknnes = null, double? minPoiRadius = null, double? maxPoiRadius = null)
		{
			_minCorridorThicknnes = minCorridorThicknnes;
			_maxCorridorThicknnes = maxCorridorThicknnes;
			_minPoiRadius = minPoiRadius;
			_maxPoiRadius = maxPoiRadius;
			_existGeoZones = existGeoZones ?? new Dictionary<int, GeoZoneViewModel>();

			Group = geoZoneGroup;
			// Children copy this role in their constructor, so the whole tree shares the group's
			// role.
			Role = Group.Role;
			Group.PropertyChanged += OnGroupPropertyChanged;
			Group.Geozones.CollectionChanged += OnGeoZonesCollectionChanged;
			// A null zone in the group yields a null entry, because CreateItemViewModel returns
			// null for null input.
			Items = new ObservableCollection<GeoZonesControllerItemViewModel>(Group.Geozones.Select(CreateItemViewModel));
		}

		public bool HasDetails
		{
			get
			{
				// True only for the two zone types that receive bounds in CreateItemViewModel.
				return IsZone && (Zone.GeozoneType == GeozoneType.Poi || Zone.GeozoneType == GeozoneType.Corridor);
			}
		}

		private GeoZonesControllerItemViewModel(GeoZoneViewModel geoZone, GeoZonesControllerItemViewModel parent, double? minThicknnes = null, double? maxThicknnes = null)
		{
			Zone = geoZone;
			Zone.PropertyChanged -= OnZonePropertyChanged;
			Zone.PropertyChanged += OnZonePropertyChanged;
			Address = Zone.Address;
			// ThicknessMin and ThicknessMax are still null here, so the setter takes its unclamped
			// branch and writes the zone's current value back unchanged.
			Thickness = Zone.Thickness;
			ThicknessMin = minThicknnes;
			ThicknessMax = maxThicknnes;
			Parent = parent;
			// A zone node with no parent gets Administrator; otherwise it inherits the parent's
			// role.
			Role = Parent == null ? PositionRole.Administrator : Parent.Role;
			Items = new ObservableCollection<GeoZonesControllerItemViewModel>();
		}

		private GeoZonesControllerItemViewModel CreateItemViewModel(GeoZoneViewModel geoZoneViewModel)
		{
			if (geoZoneViewModel == null)
			{
				return null;
			}

			// A Corridor zone gets the corridor thickness bounds, a Poi zone gets the radius
			// bounds, and any other type gets no bounds.
			switch (geoZoneViewModel.GeozoneType)
			{
				case GeozoneType.Corridor:
					return new GeoZonesControllerItemViewModel(geoZoneViewModel, this, _minCorridorThicknnes, _maxCorridorThicknnes);
				case GeozoneType.Poi:
					return new GeoZonesControllerItemViewModel(geoZoneViewModel, this, _minPoiRadius, _maxPoiRadius);
				default:
					return new GeoZonesControllerItemViewModel(geoZoneViewModel, this);
			}
		}

		public GeoZoneGroupViewModel Group { get; private set; }

		public GeoZoneViewModel Zone { get; private set; }

		public bool IsGroup
		{
			get { return Group != null; }
		}

		public bool IsZone
		{
			get { return Zone != null; }
		}

		public PositionRole Role { get; private set; }

		public GeoZonesControllerItemViewModel Parent { get; private set; }

		public ObservableCollection<GeoZonesControllerItemViewModel> Items { get; private set; }

		protected bool CanEditComment
		{
			get
			{
				// Zone nodes have no group, so the answer comes from the parent group node.
				if (!IsGroup)
				{
					return Parent.CanEditComment;
				}
				return Group.CanEditComment;
			}
		}

		public bool CanEdit
		{
			get
			{
				if (!IsGroup)
				{
					return Parent.CanEdit;
				}

				return Group.CanEdit;
			}
		}

		public bool CanDelete
		{
			get
			{
				if (!IsGroup)
				{
					return Parent.CanDelete;
				}

				return Group.CanDelete;
			}
		}

		public bool CanAddZone
		{
			get
			{
				// Zone nodes always report false.
				return IsGroup && Group.CanAddZone;
			}
		}

		public bool WasExpanded { get; set; }

		/// <summary>
		/// New zones are appended as child nodes; removed zones are matched by Zone reference, and
		/// unmatched ones are ignored. A Replace supplies both lists, while a Reset supplies
		/// neither, so Items does not change on Reset.
		/// </summary>
		private void OnGeoZonesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null && e.NewItems.Count > 0)
			{
				foreach (GeoZoneViewModel zone in e.NewItems)
				{
					Items.Add(CreateItemViewModel(zone));
				}
			}

			if (e.OldItems != null && e.OldItems.Count > 0)
			{
				foreach (GeoZoneViewModel zone in e.OldItems)
				{
					GeoZonesControllerItemViewModel item = Items.FirstOrDefault(i => i.Zone == zone);
					if (item != null)
					{
						Items.Remove(item);
					}
				}
			}
		}

		private void OnGroupPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Names are re-raised as they come, so a group property sharing a name with one here,
			// such as Name, refreshes this node's binding.
			RaisePropertyChanged(e.PropertyName);
		}

		private void OnZonePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RaisePropertyChanged(e.PropertyName);
		}

		public int Id
		{
			get { return Group == null ? Zone.GeozoneId : Group.GroupId; }
		}

		public string Description
		{
			get
			{
				// Zone nodes read as empty; the setter ignores the value for them but still raises
				// the change.
				return Group == null ? string.Empty : Group.Description;
			}
			set
			{
				if (Group != null)
				{
					Group.Description = value;
				}
				RaisePropertyChanged("Description");
			}
		}

		public string Name
		{
			get { return Group == null ? Zone.Name : Group.Name; }
			set
			{
				if (Group != null)
				{
					Group.Name = value;
				}
				else
				{
					Zone.Name = value;
				}
				RaisePropertyChanged("Name");
			}
		}

		public string Comment
		{
			get
			{
				if (Zone == null) return null;
				// An empty description is reported as null, so bindings see no difference between
				// empty and missing.
				return string.IsNullOrEmpty(Zone.Description) ? null : Zone.Description;
			}
			set
			{
				if (Zone != null)
				{
					Zone.Description = value;
					RaisePropertyChanged("Comment");
					RaisePropertyChanged("HasComment");
				}
			}
		}

		public System.Windows.Media.Color Color
		{
			get { return Group == null ? Zone.Color : Group.Color; }
			set
			{
				if (Group != null)
				{
					Group.Color = value;
				}
				else
				{
					Zone.Color = value;
				}
				RaisePropertyChanged("Color");
			}
		}

		public bool? IsVisible
		{
			// A zone's plain bool is lifted to bool?; the setter stores null as false for zones.
			get { return Group == null ? (bool?) Zone.IsVisible : Group.IsVisible; }
			set
			{
				if (Group != null)
				{
					Group.IsVisible = value;
				}
				else
				{
					Zone.IsVisible = value != null && value.Value;
				}
				RaisePropertyChanged("IsVisible");
			}
		}

		public bool? UseInGeocoding
		{
			get { return Group == null ? (bool?)Zone.UseInGeocoding : Group.UseInGeocoding; }
			set
			{
				if (Group != null)
				{
					Group.UseInGeocoding = value;
				}
				else
				{
					Zone.UseInGeocoding = value != null && value.Value;
				}

				RaisePropertyChanged("UseInGeocoding");
			}
		}

		public bool HasIcon
		{
			get { return IsZone; }
		}

		public FrameworkElement Icon
		{
			get
			{
				if (Zone == null) return null;
				var icon = Zone.Icon;
				if (icon == null) return null;

				// A new Image is built on every read from the zone's icon URI.
				var image = new Image { Source = new BitmapImage(icon) };
				return image;
			}
		}

		public bool CanEditThickness
		{
			get { return IsZone && Zone != null && Zone.GeozoneType == GeozoneType.Corridor; }
		}

		public double? Thickness
		{
			get
			{
				if (!IsZone) return null;
				return Zone == null ? (double?)null : Zone.Thickness;
			}
			set
			{
				if (!IsZone || Zone == null) return;

				// With ThicknessMin 10 and ThicknessMax 100, setting 5 stores 10, 250 stores 100
				// and 50 stores 50; a null value or a missing bound stores the value as given.
				if (value < ThicknessMin && value.HasValue && ThicknessMin.HasValue)
				{
					Zone.Thickness = ThicknessMin;
				}
				else if (value > ThicknessMax && value.HasValue && ThicknessMax.HasValue)
				{
					Zone.Thickness = ThicknessMax;
				}
				else
				{
					Zone.Thickness = value;
				}
			}
		}

		private double? _thicknessMin;
		public double? ThicknessMin
		{
			get { return _thicknessMin; }
			private set
			{
				_thicknessMin = value;
				RaisePropertyChanged("ThicknessMin");
			}
		}

		private double? _thicknessMax;
		public double? ThicknessMax
		{
			get { return _thicknessMax; }
			private set
			{
				_thicknessMax = value;
				RaisePropertyChanged("ThicknessMax");
			}
		}

		public string Address
		{
			get
			{
				if (!IsZone) return null;
				return Zone == null ? null : Zone.Address;
			}
			set
			{
				if (!IsZone || Zone == null) return;
				Zone.Address = value;
			}
		}

		public void Load(Action<bool> callback = null)
		{
			var group = Group;
			if (IsGroup && group != null)
			{
				try
				{
					// The instance is captured before loading so the continuation can tell whether
					// Load replaced the collection.
					var oldZones = group.Geozones;
					// The continuation runs once the task ends, whatever its outcome, and marshals
					// to the UI thread; it does not read the task's result.
					group.Load(_existGeoZones).ContinueWith(task => ThreadExtensions.BeginInvokeInUiThread(() =>
					{
						try
						{
							var newZones = group.Geozones;
							if (oldZones != newZones)
							{
								if (oldZones != null)
								{
									oldZones.CollectionChanged -= OnGeoZonesCollectionChanged;
								}

								if (newZones != null)
								{
									newZones.CollectionChanged += OnGeoZonesCollectionChanged;
									// Items becomes a new instance, so bindings only see it
									// through the Items notification, which is skipped once
									// WasExpanded is set.
									Items = new ObservableCollection<GeoZonesControllerItemViewModel>(newZones.Select(CreateItemViewModel));
								}

								if (!this.WasExpanded)
								{
									RaisePropertyChanged("Items");
								}

								if (callback != null)
								{
									// The callback gets true only when the collection instance
									// changed; it gets false for the same instance, for exceptions
									// and for zone nodes.
									callback(true);
								}
							}
							else
							{
								if (!this.WasExpanded)
								{
									RaisePropertyChanged("Items");
								}

								if (callback != null)
								{
									callback(false);
								}
							}
						}
						catch (Exception)
						{
							if (callback != null)
							{
								callback(false);
							}
						}
					}));
				}
				catch
				{
					if (callback != null)
					{
						callback(false);
					}
					// A failure while starting the load is reported as false to the callback and
					// then rethrown.
					throw;
				}
			}
			else
			{
				if (!this.WasExpanded)
				{
					RaisePropertyChanged("Items");
				}
				if (callback != null)
				{
					callback(false);
				}
			}
		}

		public Visibility ContextMenuVisibility
		{
			// Shown only for zone nodes whose parent group allows comment editing.
			get { return IsGroup || !CanEditComment ? Visibility.Collapsed : Visibility.Visible; }
		}
	}
}
