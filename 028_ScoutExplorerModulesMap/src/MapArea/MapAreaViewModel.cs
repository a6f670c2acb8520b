/*
 * Backs the map docking pane. It exposes the current map and its control through the injected
 * MapManager, zoom commands, a toolbar model and a geocoding search model, plus cursor coordinates
 * for display. The constructor subscribes to CurrentMapChanged, and each change raises a property
 * notification so bindings can re-read map-derived values. Zoom commands act on whichever map is
 * current when they run and do nothing while none is set. Cursor coordinates are stored as given
 * but read back rounded to four decimals.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using Scout.Explorer.Modules.Map.GeocodingSearch;
using Scout.Explorer.Modules.Map.Layer.GeocodingSearch;
using Scout.Explorer.Modules.Map.MapArea;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Explorer.Docking;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Client;
using Scout.Plugins.Map.Client.Map;

namespace Scout.Explorer.Modules.Map.MapArea
{
	public class MapAreaViewModel : ViewModelBase, IDockable
	{
		/// <summary>
		/// Shared by every instance: Thickness takes left, top, right, bottom, so the zoom toolbar
		/// sits 20 units in from the right and bottom edges.
		/// </summary>
		private static readonly Thickness ZoomToolBarMargin = new Thickness(0.0, 0.0, 20.0, 20.0);

		private double _cursorLatitude;

		private double _cursorLongitude;

		private bool _isCursorLocationVisible;

		private readonly GeocodingSearchViewModel _geocodingSearchViewModel;

		private readonly MapManager _mapManager;

		private readonly Scout.Explorer.Modules.Map.MapToolbar.MapToolbarViewModel _mapToolbar;

		private DelegateCommand _zoomInCommand;

		private DelegateCommand _zoomOutCommand;

		public Thickness ZoomToolBarMarginProperty
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ZoomToolBarMargin;
			}
		}

		public GeocodingSearchViewModel GeocodingSearchViewModel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _geocodingSearchViewModel;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal MapAreaViewModel(MapManager mapManager, GeocodingSearchLayer geocodingSearchLayer)
		{
			XI7o9RRkw1I6Plj98o.aiaawKLbNOQOxRpMCf.VhRB13rzVk2HF();
			_mapManager = mapManager;
			MapManager.CurrentMapChanged += new EventHandler(OnCurrentMapChanged);
			// The toolbar reads the MapManager property, which returns _mapManager, so it must be
			// built after that field is assigned or it would receive null.
			_mapToolbar = new Scout.Explorer.Modules.Map.MapToolbar.MapToolbarViewModel(MapManager);
			ZoomInCommand = new DelegateCommand(ZoomIn);
			ZoomOutCommand = new DelegateCommand(ZoomOut);
			// The lambda reads ActualCurrentArea each time it is invoked rather than once here, so
			// the search always sees the area current at that moment.
			_geocodingSearchViewModel = new GeocodingSearchViewModel(geocodingSearchLayer, () => mapManager.ActualCurrentArea);
		}

		public MapManager MapManager
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _mapManager;
			}
		}

		public Scout.Explorer.Modules.Map.MapToolbar.MapToolbarViewModel MapToolbar
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _mapToolbar;
			}
		}

		public IMap CurrentMap
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return MapManager.CurrentMap;
			}
		}

		public FrameworkElement MapControl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Null while no map is current, so a binding simply shows no control.
				return MapManager.CurrentMap?.MapControl;
			}
		}

		public string Title
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Scout.Explorer.Modules.Map.Properties.Resources.Module_Title;
			}
		}

		public bool CanUserClose
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The pane is fixed: users cannot close it, and OnUserClosing leaves cancel
				// untouched.
				return false;
			}
		}

		public DelegateCommand ZoomInCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _zoomInCommand;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_zoomInCommand = value;
			}
		}

		public DelegateCommand ZoomOutCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _zoomOutCommand;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_zoomOutCommand = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ZoomIn()
		{
			// With no current map, the command runs but has no effect.
			CurrentMap?.ZoomIn();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ZoomOut()
		{
			CurrentMap?.ZoomOut();
		}

		public double CursorLatitude
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Only the getter rounds: 52.123449 is kept as set but read as 52.1234.
				return Math.Round(_cursorLatitude, 4);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// A notification is raised on every set, even when the value is unchanged.
				_cursorLatitude = value;
				RaisePropertyChanged(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(3912));
			}
		}

		public double CursorLongitude
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Math.Round(_cursorLongitude, 4);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_cursorLongitude = value;
				RaisePropertyChanged(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(3944));
			}
		}

		public bool IsCursorLocationVisible
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isCursorLocationVisible;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isCursorLocationVisible = value;
				RaisePropertyChanged(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(3978));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnUserClosing(ref bool cancel)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnCurrentMapChanged(object s, EventArgs e)
		{
			// Raised once per map switch, and only then.
			RaisePropertyChanged(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(4028));
		}
	}
}
