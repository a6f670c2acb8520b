using System;

namespace Scout.Plugins.SensorsReport.Reports.RsIndividual
{
  /// <summary>
  /// Titles for RSIndividual report
  /// </summary>
  public class RsIndividualReportTitles
  {
      #region Report

      /// <summary>
      /// Indivdual report title
      /// </summary>
      public string ReportIndividualTitle { get; set; }

      /// <summary>
      /// RSIndividual report title
      /// </summary>
      public string ReportTitle { get; set; }

      /// <summary>
      /// Support line
      /// </summary>
      public string SupportTitle { get; set; }

        #endregion

      #region Header

        /// <summary>
        /// Report from label
        /// </summary>
        public String FromLabel { get; set; }


        /// <summary>
        /// Report to label
        /// </summary>
        public String ToLabel { get; set; }

      /// <summary>
      /// Header for unit column
      /// </summary>
      public string HeaderUnit { get; set; }

      /// <summary>
      /// Header for period column
      /// </summary>
      public string HeaderPeriod { get; set; }

      /// <summary>
      /// Header for user column
      /// </summary>
      public string HeaderUser { get; set; }

      /// <summary>
      /// Header for sensors column
      /// </summary>
      public string HeaderSensors { get; set; }

        #endregion 

      #region Summaries

      /// <summary>
      /// Title for summary table
      /// </summary>
      public string SummaryTitle { get; set; }

      /// <summary>
      /// Unit column name
      /// </summary>
      public string SummaryUnit { get; set; }

      /// <summary>
      /// State number column name
      /// </summary>
      public string SummaryStateNumber { get; set; }

      /// <summary>
      /// Summary sensor name
      /// </summary>
      public string SummarySensor { get; set; }

      /// <summary>
      /// Summary activations count
      /// </summary>
      public string SummaryActivationsCount { get; set; }

      /// <summary>
      /// Summary on duration
      /// </summary>
      public string SummaryOnDuration { get; set; }

      /// <summary>
      /// Summary off duration
      /// </summary>
      public string SummaryOffDuration { get; set; }

      /// <summary>
      /// Title for geofence summary table
      /// </summary>
      public string GeofenceSummaryTitle { get; set; }

      /// <summary>
      /// Geofence name
      /// </summary>
      public string GeofenceName { get; set; }

      #endregion

      #region Times

      /// <summary>
      /// Title for start state table
      /// </summary>
      public string StartTitle { get; set; }

      /// <summary>
      /// Start state date
      /// </summary>
      public string StartDate { get; set; }

      /// <summary>
      /// Start state sensor
      /// </summary>
      public string StartSensor { get; set; }

      /// <summary>
      /// Start state
      /// </summary>
      public string StartState { get; set; }

        /// <summary>
        /// Start state address
        /// </summary>
        public string StartAddress { get; set; }


        /// <summary>
      /// Title for end state table
      /// </summary>
      public string EndTitle { get; set; }

      /// <summary>
      /// End state date
      /// </summary>
      public string EndDate { get; set; }

      /// <summary>
      /// End state sensor
      /// </summary>
      public string EndSensor { get; set; }

      /// <summary>
      /// End state
      /// </summary>
      public string EndState { get; set; }

        /// <summary>
        /// End state address
        /// </summary>
        public string EndAddress { get; set; }

        #endregion

        #region Days

        /// <summary>
      /// Title for day table
      /// </summary>
      public string DayTitle { get; set; }

      /// <summary>
      /// Day date
      /// </summary>
      public string DayDate { get; set; }

      /// <summary>
      /// Day sensor
      /// </summary>
      public string DaySensor { get; set; }

      /// <summary>
      /// Day state
      /// </summary>
      public string DayState { get; set; }


        /// <summary>
        /// Day state
        /// </summary>
        public string DayAddress { get; set; }


        #endregion

        #region Grouped

        /// <summary>
        /// Grouped states title
        /// </summary>
        public string GroupedTitle { get; set; }

        /// <summary>
        /// Grouped states begin date
        /// </summary>
        public string GroupedBeginDate { get; set; }

        /// <summary>
        /// Grouped states end date
        /// </summary>
        public string GroupedEndDate { get; set; }

        /// <summary>
        /// Grouped states on duration
        /// </summary>
        public string GroupedOnDuration { get; set; }

        /// <summary>
        /// Grouped states off duration
        /// </summary>
        public string GroupedOffDuration { get; set; }

        /// <summary>
        /// Grouped states sensor
        /// </summary>
        public string GroupedSensor { get; set; }

        /// <summary>
        /// Grouped states activation count
        /// </summary>
        public string GroupedActivationsCount { get; set; }

        /// <summary>
        /// Grouped states address
        /// </summary>
        public string GroupedAddress { get; set; }

        #endregion

        #region AnalogChart

        /// <summary>
        /// Header for chart section
        /// </summary>
        public string AnalogChartsTitle { get; set; }

    #endregion
  }
}
