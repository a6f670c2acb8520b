namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.Common
{
    /// <summary>
    /// Has no BadRequest, unlike the detector and resampler codes.
    /// </summary>
    internal enum StageProcessErrorCode : byte
    {
        /// <summary>   An enum constant representing the unknown option. </summary>
        Unknown,
        /// <summary>   An enum constant representing the custom error option. </summary>
        CustomError,
        /// <summary>   An enum constant representing the invalid settings option. </summary>
        InvalidSettings,
        SettingsShouldBeProvided,
        InvalidArguments
    }
}
