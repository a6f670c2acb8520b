/*
 * Settings for the report: display flags and the selected consumption sensor, with a copy method.
 */
using System;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.CoreReports.Rfd
{
    public class RfdReportSettings: IReportSettings
    {
        public bool NeedShowCharts { get; set; }
        public bool ShowMotorPeriods { get; set; }
        public bool CombiningFuelLevelsAndConsumptionGraphs { get; set; }
        public RfdSelectedConsumptionSensor SelectedConsumptionSensor { get; set; }
        public bool ShowDetailedConsumption { get; set; }
        public bool ShowCorrectionVolume { get; set; }

        /// <summary>
        /// Copies every flag and gives the copy its own RfdSelectedConsumptionSensor with
        /// SensorNumber and Type carried over. Replacing those on the copy therefore leaves the
        /// original untouched. A null sensor stays null.
        /// </summary>
        public IReportSettings Clone()
        {
            return new RfdReportSettings { NeedShowCharts = NeedShowCharts,ShowDetailedConsumption = ShowDetailedConsumption,ShowCorrectionVolume = ShowCorrectionVolume, ShowMotorPeriods = ShowMotorPeriods, CombiningFuelLevelsAndConsumptionGraphs = CombiningFuelLevelsAndConsumptionGraphs,SelectedConsumptionSensor = SelectedConsumptionSensor == null ? null : new RfdSelectedConsumptionSensor { SensorNumber = SelectedConsumptionSensor.SensorNumber, Type = SelectedConsumptionSensor.Type} };
        }
    }
}
