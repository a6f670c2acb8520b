namespace Scout.Plugins.Core.Client.Manager.Licensing.Models
{
    /// <summary>
    /// Custom sits apart from the specific license errors.
    /// </summary>
    public enum BindingActionErrorCode : byte
    {
        Unknown = 0,
        Custom = 1,
        LicenseNotFound = 2,
        LicenseGettingError = 3,
        LicenseUpdatingError = 4,
        // The binding holds a licence of another kind than the request needs.
        InvalidLicenseType = 5
    }
}
