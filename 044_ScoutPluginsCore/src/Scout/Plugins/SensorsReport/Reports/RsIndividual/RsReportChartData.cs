namespace Scout.Plugins.SensorsReport.Reports.RsIndividual
{
    /// <summary>
    /// Holds a chart that has already been rendered, as raw image bytes, for one entry in a unit's
    /// charts.
    /// </summary>
    public class RsReportChartData
    {
        /// <summary>
        /// Image of the chart
        /// </summary>
        public byte[] ImageBytes { get; set; }
    }
}
