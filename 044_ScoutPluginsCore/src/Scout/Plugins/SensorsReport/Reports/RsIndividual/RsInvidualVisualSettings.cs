namespace Scout.Plugins.SensorsReport.Reports.RsIndividual
{
    /// <summary>
    /// Hide/show tables
    /// </summary>
    public class RsInvidualVisualSettings
  {
    #region Properties

        /// <summary>
        /// Visibility of start state table
        /// </summary>
        public bool IsStartStateTableVisible { get; set; }

    /// <summary>
    /// Visibility of end state table
    /// </summary>
    public bool IsEndStateTableVisible { get; set; }


    #endregion

        #region Methods

        /// <summary>
        /// Clone settings
        /// </summary>
        public RsInvidualVisualSettings Clone()
        {
            // Both values are plain bools, so this copy is fully independent of the source.
            return new RsInvidualVisualSettings
                {
                    IsStartStateTableVisible = IsStartStateTableVisible,
                    IsEndStateTableVisible = IsEndStateTableVisible
                };
        }
        
        #endregion
  }
}
