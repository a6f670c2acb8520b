namespace Scout.Licensing.Infrastructure
{
    /// <summary>
    /// Interface contains information about license binding configuration.
    /// </summary>
    public interface ILicenseBindingConfiguration
    {
        /// <summary>
        /// Clone license binding configuration.
        /// </summary>
        /// <returns>Returns cloned license binding configuration.</returns>
        ILicenseBindingConfiguration Clone();
    }
}
