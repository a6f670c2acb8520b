using System;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Sensors;
using System.Collections.Generic;

namespace Scout.Plugins.SensorsReport.Reports.RsIndividual
{
    /// <summary>
    /// Report settings
    /// </summary>
    public class RsIndividualReportSettings : IReportSettings
  {
        /// <summary>
        /// Ctor
        /// </summary>
        public RsIndividualReportSettings()
        {
            // These defaults match GetReportDefaultTemplate in the descriptor, except that
            // IsDefault stays false here.
            EngineHoursFormat = RsEngineHoursFormat.HoursMinutesSeconds;
            SelectedSensors = new ushort[0];
            VisualSettings = new RsInvidualVisualSettings { IsEndStateTableVisible = true, IsStartStateTableVisible = true };
            IndividualTitle = Resources.RsIndividual_ReportName;
            SelectedGeozoneIds = new int[0];
            IsOnStatesVisible = true;
            IsOffStatesVisible = true;
            IsGroupedStatesVisible = false;
            // Periods are grouped by 30 seconds unless a different interval is set.
            GroupedStatesInterval = TimeSpan.FromSeconds(30);
            IsAnalogChartsVisible = false;
            IsSingleUnitSelected = true;
            NameFilter = String.Empty;
            SelectedSensorType = null;
            IsInsideOfGeozones = false;
            IsInOutsideOfGeozones = false;
        }

    #region Properties

    /// <summary>
    /// Ids of selected units
    /// </summary>
    public ushort[] SelectedSensors { get; set; }

    /// <summary>
    /// Engine hours format
    /// </summary>
    public RsEngineHoursFormat EngineHoursFormat
    {
      get;
      set;
    }

        /// <summary>
        /// Visibility of tables
        /// </summary>
        public RsInvidualVisualSettings VisualSettings { get; set; }

        /// <summary>
        /// Report title
        /// </summary>
        public string IndividualTitle { get; set; }

        /// <summary>
        /// Selected geozones
        /// </summary>
        public int[] SelectedGeozoneIds { get; set; }

        /// <summary>
        /// States
        /// </summary>
        public bool IsOnStatesVisible { get; set; }

        /// <summary>
        /// Off states
        /// </summary>
        public bool IsOffStatesVisible { get; set; }

        /// <summary>
        /// When report probe was not built, is default option for this report
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Is grouped states table visible
        /// </summary>
        public bool IsGroupedStatesVisible { get; set; }

        /// <summary>
        /// Grouped existing values timespan
        /// </summary>
        public TimeSpan GroupedStatesInterval { get; set; }

        /// <summary>
        /// Visibility of analog charts section
        /// </summary>
        public bool IsAnalogChartsVisible { get; set; }

        /// <summary>
        /// Determine if user selected single unit option
        /// </summary>
        public bool IsSingleUnitSelected { get; set; }

        /// <summary>
        /// Name to use for filter
        /// </summary>
        public string NameFilter { get; set; }

        /// <summary>
        /// Selected sensor type
        /// </summary>
        public SensorType? SelectedSensorType { get; set; }

        /// <summary>
        /// Filter in/out of geofences
        /// </summary>
        public bool IsInOutsideOfGeozones { get; set; }
        /// <summary>
        /// It is used together with IsInOutsideOfGeozones. Both default to false and both are
        /// copied by Clone.
        /// </summary>
        public bool IsInsideOfGeozones { get; set; }

    #endregion

    #region Methods

        /// <summary>
        /// Clone settings
        /// </summary>
    public IReportSettings Clone()
    {
            // The arrays are copied element by element, so the clone never shares an array with
            // the source. A null array becomes an empty one.
            List<ushort> sensorsList = new List<ushort>();

            if (SelectedSensors != null)
            {
                foreach (var sensor in SelectedSensors)
        {
                    sensorsList.Add(sensor);
        }
            }

            List<int> selectedGeozoneIdList = new List<int>();
            if (SelectedGeozoneIds != null)
            {
                foreach (int geozoneId in SelectedGeozoneIds)
                {
                    selectedGeozoneIdList.Add(geozoneId);
                }
            }

        return new RsIndividualReportSettings
        {
                SelectedSensors = sensorsList.ToArray(),
                EngineHoursFormat = EngineHoursFormat,
                VisualSettings = VisualSettings.Clone(),
                IndividualTitle = IndividualTitle,
                SelectedGeozoneIds = selectedGeozoneIdList.ToArray(),
                IsOnStatesVisible = IsOnStatesVisible,
                IsOffStatesVisible = IsOffStatesVisible,
                IsDefault = IsDefault,
                IsGroupedStatesVisible = IsGroupedStatesVisible,
                GroupedStatesInterval = GroupedStatesInterval,
                IsAnalogChartsVisible = IsAnalogChartsVisible,
                IsSingleUnitSelected = IsSingleUnitSelected,
                SelectedSensorType = SelectedSensorType ,
                NameFilter = NameFilter,
                IsInsideOfGeozones = IsInsideOfGeozones,
                IsInOutsideOfGeozones = IsInOutsideOfGeozones
            };
      }

    #endregion
  }
}
