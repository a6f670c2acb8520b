namespace Scout.Licensing.Infrastructure
{
    /// <summary>
    /// Interface contains information about license configuration.
    /// </summary>
    public interface ILicenseConfiguration
    {
        /// <summary>
        /// Clone license configuration.
        /// </summary>
        /// <returns>Returns cloned license configuration.</returns>
        ILicenseConfiguration Clone();
    }
}
