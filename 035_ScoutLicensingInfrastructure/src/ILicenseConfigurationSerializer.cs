namespace Scout.Licensing.Infrastructure
{
    using Scout.Infrastructure.Serialization;

    /// <summary>
    /// License configuration serializer.
    /// </summary>
    public interface ILicenseConfigurationSerializer
    {
        /// <summary>
        /// Returns <see cref="ILicenseConfiguration" /> reader depending on version.
        /// </summary>
        /// <param name="version">Serializer version.</param>
        /// <returns>Returns <see cref="ILicenseConfiguration" /> reader depending on version.</returns>
        ICustomReader<ILicenseConfiguration> GetReader(int version);
        /// <summary>
        /// Returns <see cref="ILicenseConfiguration" /> writer depending on version.
        /// </summary>
        /// <param name="version">Serializer version.</param>
        /// <returns>Returns <see cref="ILicenseConfiguration" /> writer depending on version.</returns>
        ICustomWriter<ILicenseConfiguration> GetWriter(int version);
        /// <summary>
        /// Returns the error text depending on error code.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
        /// <returns>Returns the error text depending on error code.</returns>
        string GetErrorTextByErrorCode(int? errorCode);
    }
}
