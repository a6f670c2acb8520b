/*
 * Holds report settings as an opaque byte array. Clone gives the copy its own array of equal
 * length with every byte copied, so changing one copy's bytes leaves the other unchanged.
 */
using System;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.Reports.Serialization
{
    /// <summary>
    ///     Raw report settings
    /// </summary>
    public class RawReportSettings : IReportSettings
    {
        #region IReportSettings members

        /// <summary>
        ///     Settings raw data
        /// </summary>
        public byte[] Data { get; set; }

        public IReportSettings Clone()
        {
            var copyArr = new RawReportSettings {Data = new byte[Data.Length]};
            Data.CopyTo(copyArr.Data, 0);
            return copyArr;
        }

        #endregion
    }
}
