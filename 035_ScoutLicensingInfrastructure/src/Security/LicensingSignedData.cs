using System;

namespace Scout.Licensing.Infrastructure.Security
{
    /// <summary>
    /// Data with signature.
    /// </summary>
    public class LicensingSignedData
    {
        /// <summary>
        /// Stored data.
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Signature of the data.
        /// </summary>
        public byte[] Signature { get; set;}

        /// <summary>
        /// Timestamp when data was signed.
        /// </summary>
        public DateTime SignatureTimestamp { get; set; }
    }
}
