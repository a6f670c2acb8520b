/*
 * Drives a geozone selection dialog through a chain of asynchronous callbacks. SelectGeoZones
 * requests all geo groups. Its callback then requests only the geozones named in the settings. The
 * second callback builds the preselected group tree, copies each setting's minimal visit time onto
 * matching tree items, and shows the dialog. GeoZonesSelected is raised with the chosen items only
 * when the dialog result is true. RgvGeoZonesSelectorSettings carries the groups, preselection and
 * flags into the dialog view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.GeoZones;
using Scout.Plugins.Core.Client.GeoZones.GeoZonesTree;
using Scout.Plugins.Core.CoreReports.Rgv;
using Scout.Plugins.Core.GeoZones;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rgv.Geozones
{
	public class RgvGeoZonesSelector
	{
		private readonly RgvReportSettingsGeozone[] _geoZoneSettings;
		private readonly bool _isTimeInZoneSettingEnabled;

		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="geoZoneSettings">List of settings to be applied for selection (MinimalTimeInZone/VisitDuration)</param>
		/// <param name="isTimeInZoneSettingEnabled">Flag determines whether Time in Zone setting is visible (default false)</param>
		public RgvGeoZonesSelector(RgvReportSettingsGeozone[] geoZoneSettings, bool isTimeInZoneSettingEnabled = false)
		{
			_geoZoneSettings = geoZoneSettings;
			_isTimeInZoneSettingEnabled = isTimeInZoneSettingEnabled;
		}

		public event EventHandler<RgvGeoZoneEventArgs> GeoZonesSelected;

		public void SelectGeoZones()
		{
			GeoZonesModel.Instance.RequestGeoGroups(OnGeoGroupsReceived);
		}

		private void OnGeoGroupsReceived(GeoZonesCollectionViewModel geoGroups)
		{
			// The requested ids come from the settings, so these zones become the initial
			// selection.
			var request = new GeozonesRequest { GeozonesIds = _geoZoneSettings.Select(z => z.GeoZoneId).ToArray() };
			GeoZonesModel.Instance.RequestGeoZones(request, geoZones => OnGeoZonesReceived(geoGroups, geoZones));
		}

		private void OnGeoZonesReceived(GeoZonesCollectionViewModel geoGroups, IEnumerable<GeoZoneViewModel> geoZones)
		{
			var groups = FillGeoGroups(geoGroups, geoZones);
			// Settings are keyed by GeoZoneId with null entries skipped, and a later entry with
			// the same id overwrites an earlier one.
			var geoZoneSettings = new Dictionary<int, RgvReportSettingsGeozone>();
			foreach (var geo in _geoZoneSettings)
			{
				if (geo != null)
				{
					geoZoneSettings[geo.GeoZoneId] = geo;
				}
			}
			var settings = new RgvGeoZonesSelectorSettings
			{
				Groups = geoGroups.Groups,
				Selection = groups,
				IsTimeInZoneSettingVisible = _isTimeInZoneSettingEnabled
			};
			var viewModel = new RgvGeozonesSelectorViewModel(settings);
			foreach (var geoItem in viewModel.SelectionTree.GetAllGeoZones())
			{
				RgvReportSettingsGeozone setting;
				// Items without a matching setting keep their own value. For example, with
				// settings for ids 5 and 9 and tree items 5 and 7, only item 5 is changed.
				if (geoItem != null && geoZoneSettings.TryGetValue(geoItem.Id, out setting) && setting != null)
				{
					geoItem.MinimalTimeInZone = setting.MinVisitTime;
				}
			}
			var view = new RgvGeozonesSelectorView { Model = viewModel };
			DialogHelper.ShowWindow(view, viewModel, result =>
			{
				// A nullable result of false or null, as on cancel, raises nothing.
				if (result != true)
				{
					return;
				}
				RaiseGeoZonesSelected(viewModel.GetSelectedGeoZones());
			});
		}

		/// <summary>
		/// Regroups the received zones under copies of their groups. It returns empty when either
		/// input is missing and drops any zone whose group id is unknown. For example, zones A and
		/// B in group 1 and zone C in an unknown group 4 give one group holding A and B.
		/// </summary>
		private static GeoZoneGroupViewModel[] FillGeoGroups(GeoZonesCollectionViewModel geoGroups, IEnumerable<GeoZoneViewModel> geoZones)
		{
			if (geoZones == null)
			{
				return new GeoZoneGroupViewModel[0];
			}
			var allGroups = geoGroups?.Groups;
			if (allGroups == null)
			{
				return new GeoZoneGroupViewModel[0];
			}
			var dictionary = new Dictionary<int, GeoZoneGroupViewModel>();
			foreach (var group in allGroups)
			{
				if (group != null)
				{
					dictionary[group.GroupId] = group;
				}
			}
			var groups = new Dictionary<int, GeoZoneGroupViewModel>();
			foreach (var geo in geoZones)
			{
				GeoZoneGroupViewModel group;
				if (!dictionary.TryGetValue(geo.GroupId, out group) || group == null)
				{
					continue;
				}
				GeoZoneGroupViewModel vm;
				if (!groups.TryGetValue(group.GroupId, out vm))
				{
					// One clone is made per group id, and its zones are cleared so that the
					// selection group holds only the requested zones.
					vm = new GeoZoneGroupViewModel(group.GetGroup().Clone(), true);
					vm.Geozones.Clear();
					groups[group.GroupId] = vm;
				}
				vm.Geozones.Add(geo);
				// The zone now points to the cloned group instead of the original.
				geo.GeoZoneGroup = vm;
			}
			return groups.Values.ToArray();
		}

		private void RaiseGeoZonesSelected(GeoZonesTreeItemViewModel[] geoZones)
		{
			GeoZonesSelected?.Invoke(this, new RgvGeoZoneEventArgs(geoZones));
		}
	}

	public class RgvGeoZonesSelectorSettings
	{
		public GeoZoneGroupViewModel[] Groups;
		public GeoZoneGroupViewModel[] Selection;
		public bool IsEditable;
		public bool IsTimeInZoneSettingVisible;

		/// <summary>
		/// Ctor
		/// </summary>
		public RgvGeoZonesSelectorSettings()
		{
			Groups = new GeoZoneGroupViewModel[0];
			Selection = new GeoZoneGroupViewModel[0];
			// The arrays default to empty instead of null, and editing is on unless a caller turns
			// it off.
			IsEditable = true;
		}
	}
}
