namespace Scout.Licensing.Infrastructure
{
    using System;
    using System.Security.Cryptography.X509Certificates;

    /// <summary>
    /// Interface for all security providers. Could return certificate and sign data by private key.
    /// </summary>
    public interface ILicensingSecurityProvider
    {
        /// <summary>
        /// Returns certificate auth.
        /// </summary>
        /// <returns>Returns certificate auth.</returns>
        X509Certificate2 GetCertificate();
        /// <summary>
        /// Sign the data.
        /// </summary>
        /// <param name="data">Data to sign.</param>
        /// <param name="timestamp">Signing timestamp.</param>
        /// <returns>Returns signed data.</returns>
        byte[] Sign(byte[] data, out DateTime timestamp);
    }
}
