namespace Scout.Plugins.Core.Sensors.LogicalSensors.Dvr
{
    /// <summary>
    /// State of the video recorder module. The order of its fields on the wire is set by the reader
    /// and writer.
    /// </summary>
    public class DvrModuleStatePackage
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public DvrModuleStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the error.
        /// </summary>
        /// <value>
        /// The error.
        /// </value>
        public DvrModuleError Error { get; set; }

        /// <summary>
        /// Gets or sets the integrated storage usage percent.
        /// </summary>
        /// <value>
        /// The integrated storage usage percent.
        /// </value>
        public byte IntCardUsage { get; set; }

        /// <summary>
        /// Gets or sets the external storage usage percent.
        /// </summary>
        /// <value>
        /// The external storage usage percent.
        /// </value>
        public byte ExtCardUsage { get; set; }

        #endregion Public Properties
    }
}
