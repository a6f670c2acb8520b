/*
 * Groups the five chart setting view models for the fuel chart's layers: raw points, track
 * periods, allowing sensor, motor periods and the ixvozo series. It is filled once through the
 * constructor and read only afterwards.
 */
namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Common
{
    internal class FuelChartVisualSettings
    {
        /// <summary>
        /// Stores each argument unchanged with no null checks, so a null setting stays null for
        /// readers.
        /// </summary>
        public FuelChartVisualSettings(ChartSettingViewModel rawPointVisualSettings, ChartSettingViewModel trackPeriodsVisualSettings, ChartSettingViewModel allowingSensorVisualSettings, ChartSettingViewModel motorPeriodsVisualSettings, ChartSettingViewModel ixvozoVisualSettings)
        {
            RawPointVisualSettings = rawPointVisualSettings;
            TrackPeriodsVisualSettings = trackPeriodsVisualSettings;
            AllowingSensorVisualSettings = allowingSensorVisualSettings;
            MotorPeriodsVisualSettings = motorPeriodsVisualSettings;
            IxvozoVisualSettings = ixvozoVisualSettings;
        }

        public ChartSettingViewModel RawPointVisualSettings { get; private set; }

        public ChartSettingViewModel TrackPeriodsVisualSettings { get; private set; }

        public ChartSettingViewModel AllowingSensorVisualSettings { get; private set; }

        public ChartSettingViewModel MotorPeriodsVisualSettings { get; private set; }

        public ChartSettingViewModel IxvozoVisualSettings { get; private set; }
    }
}
