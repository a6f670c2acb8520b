namespace Scout.Licensing.Infrastructure
{
    /// <summary>
    /// Defines an license error code.
    /// </summary>
    public enum LicensingErrorCode : byte
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Custom error.
        /// </summary>
        CustomError,
        /// <summary>
        /// Bad request.
        /// </summary>
        BadRequest,
        /// <summary>
        /// Can not read binding.
        /// </summary>
        CanNotReadBinding,
        /// <summary>
        /// Binding status is not enabled.
        /// </summary>
        BindingStatusIsNotEnabled,
        /// <summary>
        /// Can not read license.
        /// </summary>
        CanNotReadLicense,
        /// <summary>
        /// License status is not enabled.
        /// </summary>
        LicenseStatusIsNotEnabled,
        /// <summary>
        /// License is expired.
        /// </summary>
        LicenseIsExpired,
        /// <summary>
        /// Security provider not found.
        /// </summary>
        SecurityProviderNotFound,
        /// <summary>
        /// Signing was failed.
        /// </summary>
        SigningWasFailed,
        /// <summary>
        /// License updating failed.
        /// </summary>
        LicenseUpdatingFailed,
        /// <summary>
        /// Binding update failed.
        /// </summary>
        BindingUpdateFailed,
        /// <summary>
        /// Response time out.
        /// </summary>
        ResponseTimeOut
    }
}
