/*
 * Wraps one RgvReportSettings object for binding: each setting property reads and writes through
 * to it and raises change notifications. The two grouping flags drive the enabled state of three
 * options and, with the geozone list, the IsValid result. Geozones are changed only through a
 * selector opened by EditGeoZonesSetCommand, whose GeoZonesSelected event replaces the whole list.
 * GetSettings hands out a clone, and SetSettings copies fields into the wrapped object.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Explorer.Modules.Reports.CoreReports.Rgv.Geozones;
using Scout.Explorer.Modules.Reports.Properties;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.GeoZones.GeoZonesTree;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.CoreReports.Rgv;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rgv
{
	public sealed class RgvReportSettingsViewModel : ViewModelBase, IReportSettingsViewModel
	{
		/// <summary>
		/// Created once and never replaced, so SetSettings copies values into it field by field
		/// instead of swapping the object.
		/// </summary>
		private readonly RgvReportSettings _reportSettings;
		private DialogIcon _icon;

		/// <summary>
		/// The three *Enabled properties and IsValid depend on this flag, so they are re-raised
		/// with it.
		/// </summary>
		public bool IsUnitsGroupedReportEnabled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _reportSettings.IsUnitsGroupedReportEnabled;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_reportSettings.IsUnitsGroupedReportEnabled = value;
				RaisePropertyChanged("IsUnitsGroupedReportEnabled");
				RaisePropertyChanged("FilterZonesWithoutStopsEnabled");
				RaisePropertyChanged("ShowSummaryOnlyEnabled");
				RaisePropertyChanged("ShowNotVisitedZonesListEnabled");
				RaiseIsValidChanged();
			}
		}

		/// <summary>
		/// Either grouping flag alone satisfies the grouping half of IsValid.
		/// </summary>
		public bool IsZonesGroupedReportEnabled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _reportSettings.IsZonesGroupedReportEnabled;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_reportSettings.IsZonesGroupedReportEnabled = value;
				RaisePropertyChanged("IsZonesGroupedReportEnabled");
				RaisePropertyChanged("FilterZonesWithoutStopsEnabled");
				RaisePropertyChanged("ShowSummaryOnlyEnabled");
				RaisePropertyChanged("ShowNotVisitedZonesListEnabled");
				RaiseIsValidChanged();
			}
		}

		public bool FilterZonesWithoutStops
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _reportSettings.FilterZonesWithoutStops;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_reportSettings.FilterZonesWithoutStops = value;
				RaisePropertyChanged("FilterZonesWithoutStops");
			}
		}

		public bool ShowSummaryOnly
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _reportSettings.ShowSummaryOnly;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_reportSettings.ShowSummaryOnly = value;
				RaisePropertyChanged("ShowSummaryOnly");
			}
		}

		public bool ShowNotVisitedZonesList
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _reportSettings.ShowNotVisitedZonesList;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_reportSettings.ShowNotVisitedZonesList = value;
				RaisePropertyChanged("ShowNotVisitedZonesList");
			}
		}

		/// <summary>
		/// True when at least one grouping is on; with both off, all three options are disabled but
		/// their stored values are kept.
		/// </summary>
		public bool FilterZonesWithoutStopsEnabled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return IsZonesGroupedReportEnabled || IsUnitsGroupedReportEnabled;
			}
		}

		public bool ShowSummaryOnlyEnabled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return IsZonesGroupedReportEnabled || IsUnitsGroupedReportEnabled;
			}
		}

		public bool ShowNotVisitedZonesListEnabled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return IsZonesGroupedReportEnabled || IsUnitsGroupedReportEnabled;
			}
		}

		public TimeSpan MinTimeBetweenSameGeoZoneVisit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _reportSettings.MinTimeBetweenSameGeoZoneVisit;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_reportSettings.MinTimeBetweenSameGeoZoneVisit = value;
				RaisePropertyChanged("MinTimeBetweenSameGeoZoneVisit");
			}
		}

		/// <summary>
		/// Held only in the view model, so GetSettings and SetSettings neither return nor restore
		/// it.
		/// </summary>
		public DialogIcon Icon
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _icon;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_icon = value;
				RaisePropertyChanged("Icon");
			}
		}

		/// <summary>
		/// Shows the prompt while the zone list is empty and an empty string once any zone is
		/// chosen.
		/// </summary>
		public string SelectGeoZonesMessage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (_reportSettings.GeoZones.Length == 0)
				{
					return Resources.ReportGeoZones_SelectZonesText;
				}
				return string.Empty;
			}
		}

		public DelegateCommand EditGeoZonesSetCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		/// <summary>
		/// Needs at least one zone and at least one grouping; for example, three zones with both
		/// flags off gives false.
		/// </summary>
		public override bool IsValid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _reportSettings.GeoZones.Length > 0 && (_reportSettings.IsUnitsGroupedReportEnabled || _reportSettings.IsZonesGroupedReportEnabled);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RgvReportSettingsViewModel()
		{
			_reportSettings = new RgvReportSettings();
			EditGeoZonesSetCommand = new DelegateCommand(EditGeoZonesSet);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IReportSettings GetSettings()
		{
			// Returns Clone() of the settings rather than the field itself.
			return _reportSettings.Clone();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSettings(IReportSettings reportSettings)
		{
			// Null or any other settings type is ignored and the current values stay.
			if (!(reportSettings is RgvReportSettings rgvReportSettings))
			{
				return;
			}
			_reportSettings.FilterZonesWithoutStops = rgvReportSettings.FilterZonesWithoutStops;
			_reportSettings.GeoZones = rgvReportSettings.GeoZones;
			_reportSettings.IsUnitsGroupedReportEnabled = rgvReportSettings.IsUnitsGroupedReportEnabled;
			_reportSettings.IsZonesGroupedReportEnabled = rgvReportSettings.IsZonesGroupedReportEnabled;
			_reportSettings.MinTimeBetweenSameGeoZoneVisit = rgvReportSettings.MinTimeBetweenSameGeoZoneVisit;
			_reportSettings.ShowNotVisitedZonesList = rgvReportSettings.ShowNotVisitedZonesList;
			_reportSettings.ShowSummaryOnly = rgvReportSettings.ShowSummaryOnly;
			// One notification for every property refreshes all bindings, including the derived
			// *Enabled properties and the message.
			RaiseAllPropertiesChanged();
			RaiseIsValidChanged();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EditGeoZonesSet()
		{
			// ToArray gives the selector its own array, so it does not share the stored one.
			RgvGeoZonesSelector rgvGeoZonesSelector = new RgvGeoZonesSelector(GetZonesSettings(), true);
			// Subscribes before SelectGeoZones runs; the chosen zones come back through
			// OnGeoZonesSelected.
			rgvGeoZonesSelector.GeoZonesSelected += OnGeoZonesSelected;
			rgvGeoZonesSelector.SelectGeoZones();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private RgvReportSettingsGeozone[] GetZonesSettings()
		{
			return _reportSettings.GeoZones.ToArray();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnGeoZonesSelected(object sender, RgvGeoZoneEventArgs e)
		{
			// Replaces the whole list; an empty selection leaves no zones, which brings back the
			// prompt and makes IsValid false.
			_reportSettings.GeoZones = e.GeoZones.Select(CreateGeoZoneSettings).ToArray();
			RaisePropertyChanged("SelectGeoZonesMessage");
			RaiseIsValidChanged();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static RgvReportSettingsGeozone CreateGeoZoneSettings(GeoZonesTreeItemViewModel geoZone)
		{
			return new RgvReportSettingsGeozone
			{
				GeoZoneId = geoZone.Id,
				MinVisitTime = geoZone.MinimalTimeInZone
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ValidateSettings(ReportRequestInfo reportRequest)
		{
		}

		/// <summary>
		/// Subscribers attached through the interface are added to the base class IsValidChanged
		/// event.
		/// </summary>
		event EventHandler IReportSettingsViewModel.IsValidChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				base.IsValidChanged += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				base.IsValidChanged -= value;
			}
		}
	}
}
