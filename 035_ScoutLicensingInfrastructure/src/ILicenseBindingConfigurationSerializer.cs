namespace Scout.Licensing.Infrastructure
{
    using Scout.Infrastructure.Serialization;

    /// <summary>
    /// License binding configuration serializer.
    /// </summary>
    public interface ILicenseBindingConfigurationSerializer
    {
        /// <summary>
        /// Returns <see cref="ILicenseBindingConfiguration" /> reader depending on version.
        /// </summary>
        /// <param name="version">Serializer version.</param>
        /// <returns>Returns <see cref="ILicenseBindingConfiguration" /> reader depending on version.</returns>
        ICustomReader<ILicenseBindingConfiguration> GetReader(int version);
        /// <summary>
        /// Returns <see cref="ILicenseBindingConfiguration" /> writer depending on version.
        /// </summary>
        /// <param name="version">Serializer version.</param>
        /// <returns>Returns <see cref="ILicenseBindingConfiguration" /> writer depending on version.</returns>
        ICustomWriter<ILicenseBindingConfiguration> GetWriter(int version);
    }
}
