/*
 * Fixed names used by report templates. Endpoints names the statistics sources, and FilterSettings
 * names the setting keys. Each endpoint value is the same text as its constant's name, while the
 * filter keys are built as Settings_, an area, and for most keys an option.
 */
namespace Scout.Plugins.Core.Reports.CustomReports.Template
{
	public static class ReportTemplateConstants
	{
		/// <summary>
		/// Each value equals its member name, so nameof on a member gives the same string.
		/// </summary>
		public static class Endpoints
		{
			public const string FuelingDefuelingEventsStatistics = "FuelingDefuelingEventsStatistics";

			public const string FuelingDefuelingStatistics = "FuelingDefuelingStatistics";

			public const string MotorPeriodMileagesStatistics = "MotorPeriodMileagesStatistics";

			public const string MotorPeriodsStatistics = "MotorPeriodsStatistics";

			public const string MotorModesStatistics = "MotorModesStatistics";

			public const string TrackPeriodsStatistics = "TrackPeriodsStatistics";

			public const string TrackPeriodsMileageStatistics = "TrackPeriodsMileageStatistics";

			public const string MoveWithFuelPeriodsStatistics = "MoveWithFuelPeriodsStatistics";

			public const string FuelConsumptionEstimateStatistics = "FuelConsumptionEstimateStatistics";

			public const string NavigationPointsStatistics = "NavigationPointsStatistics";

			public const string NavigationFiltrationPointsStatistics = "NavigationFiltrationPointsStatistics";

			public const string SensorValueStatistics = "SensorValueStatistics";

			public const string MovementAndParkingsSummaryStatistics = "MovementAndParkingsSummaryStatistics";
		}

		public static class FilterSettings
		{
			public const string FuelEventType = "Settings_Fuel_EventType";

			/// <summary>
			/// The text says Consumption while the member name says MaxConsumption; only the text
			/// appears in templates.
			/// </summary>
			public const string FuelMaxConsumption = "Settings_Fuel_Consumption";

			public const string MoveParkingDuration = "Settings_MoveParking_Duration";

			public const string SensorValuesSensorType = "Settings_SensorValues_SensorType";

			/// <summary>
			/// This key has an area but no option part, unlike the other four.
			/// </summary>
			public const string MovementAndParkingsSummary = "Settings_MovementAndParkingsSummary";
		}
	}
}
