/*
 * Holds the display strings of the Rfd report as plain settable properties, grouped by name prefix
 * into fuel-event table text, unit summary labels, short summary labels, the consumption band and
 * general report labels. Nothing here sets defaults or validates, so any string not assigned stays
 * null for whoever reads it.
 */
namespace Scout.Plugins.Core.CoreReports.Rfd
{
    public class RfdReportTitles
    {
        /// <summary>
        /// Seven header strings for the fuel events table: the table header and six column headers,
        /// each paired with a tooltip below by the same middle name.
        /// </summary>
        public string FuelEventsHeader { get; set; }

        public string FuelEventsTimeHeader { get; set; }

        public string FuelEventsEventHeader { get; set; }

        public string FuelEventsVolumeHeader { get; set; }

        public string FuelEventsBeforeHeader { get; set; }

        public string FuelEventsAfterHeader { get; set; }

        public string FuelEventsAddressHeader { get; set; }

        /// <summary>
        /// Six tooltips, one for each column header above, from Time to Address.
        /// </summary>
        public string FuelEventsTimeDataToolTip { get; set; }

        public string FuelEventsEventDataToolTip { get; set; }

        public string FuelEventsVolumeDataToolTip { get; set; }

        public string FuelEventsBeforeDataToolTip { get; set; }

        public string FuelEventsAfterDataToolTip { get; set; }

        public string FuelEventsAddressDataToolTip { get; set; }

        /// <summary>
        /// Fifteen unit summary labels follow this header; the short summary group below repeats
        /// ten of them, leaving out mileage, average speed, both average-consumption labels and the
        /// additional consumer label.
        /// </summary>
        public string UnitSummaryHeader { get; set; }

        public string UnitSummaryTotalConsupmtionLabel { get; set; }

        public string UnitSummaryMileageLabel { get; set; }

        public string UnitSummaryBeginVolumeLabel { get; set; }

        public string UnitSummaryMinVolumeLabel { get; set; }

        public string UnitSummaryFuelingsCountLabel { get; set; }

        public string UnitSummaryFuelingsVolumeLabel { get; set; }

        public string UnitSummaryConsumptionNormLabel { get; set; }

        public string UnitSummaryAverageSpeedLabel { get; set; }

        public string UnitSummaryEndVolumeLabel { get; set; }

        public string UnitSummaryMaxVolumeLabel { get; set; }

        public string UnitSummaryDefuelingsCountLabel { get; set; }

        public string UnitSummaryDefuelingsVolumeLabel { get; set; }

        public string UnitSummaryAverageConsumption100KmLabel { get; set; }

        public string UnitSummaryAverageConsumptionPerHourEngineWorkLabel { get; set; }

        public string UnitSummaryAdditionalConsumerConsumptionLabel { get; set; }

        /// <summary>
        /// The short summary has its own band label, followed by its ten repeated labels.
        /// </summary>
        public string ShortSummaryDataBandSummaryLabel { get; set; }

        public string ShortSummaryDataBandTotalConsupmtionLabel { get; set; }

        public string ShortSummaryDataBandBeginVolumeLabel { get; set; }

        public string ShortSummaryDataBandMinVolumeLabel { get; set; }

        public string ShortSummaryDataBandFuelingsCountLabel { get; set; }

        public string ShortSummaryDataBandFuelingsVolumeLabel { get; set; }

        public string ShortSummaryDataBandConsumptionNormLabel { get; set; }

        public string ShortSummaryDataBandEndVolumeLabel { get; set; }

        public string ShortSummaryDataBandMaxVolumeLabel { get; set; }

        public string ShortSummaryDataBandDefuelingsCountLabel { get; set; }

        public string ShortSummaryDataBandDefuelingsVolumeLabel { get; set; }

        /// <summary>
        /// A band label, then headers named as four columns and eight rows; the rows are split
        /// around the column headers, with ActiveWork, Break and Correction declared after Norm.
        /// </summary>
        public string ConsumptionDataBandFuelConsumptionBandLabel { get; set; }

        public string ConsumptionDataBandPeriodTypeColumnHeader { get; set; }

        public string ConsumptionDataBandMovementRowHeader { get; set; }

        public string ConsumptionDataBandLoadedMovementRowHeader { get; set; }

        public string ConsumptionDataBandTralMovementRowHeader { get; set; }

        public string ConsumptionDataBandParkingRowHeader { get; set; }

        public string ConsumptionDataBandIdleRowHeader { get; set; }

        public string ConsumptionDataBandFactualConsumptionColumnHeader { get; set; }

        public string ConsumptionDataBandAverageConsumptionColumnHeader { get; set; }

        public string ConsumptionDataBandNormConsumptionColumnHeader { get; set; }

        public string ConsumptionDataBandActiveWorkRowHeader { get; set; }

        public string ConsumptionDataBandBreakRowHeader { get; set; }

        public string ConsumptionDataBandCorrectionRowHeader { get; set; }

        public string FuelEventsChartsToolTip { get; set; }
        public string UnitChartsHeader { get; set; }

        /// <summary>
        /// General report text such as author, support label, sensor, period bounds, user and unit
        /// labels, separate from the table and band groups.
        /// </summary>
        public string ReportAlias { get; set; }

        public string ReportAuthor { get; set; }

        public string CompanyUrl { get; set; }

        public string TechnicalSupportLabel { get; set; }

        public string SensorLabel { get; set; }

        public string PeriodLabel { get; set; }

        public string PeriodFromLabel { get; set; }

        public string PeriodToLabel { get; set; }

        public string UserLabel { get; set; }

        public string UnitLabel { get; set; }
    }
}
