namespace Scout.Plugins.Core.Reports.Serialization
{
    /// <summary>
    ///     Raw report content
    /// </summary>
    public class RawReport : IReport
    {
        #region IReport members

        /// <summary>
        ///     Report content raw data
        /// </summary>
        public byte[] Data { get; set; }

        #endregion
    }
}
