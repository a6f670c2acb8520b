/*
 * Byte-coded resampler failure kinds, numbered Unknown = 0 through InvalidSettings = 3.
 */
namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Resamplers.Common
{
    internal enum ResamplerProcessErrorCode : byte
    {
        Unknown,
        CustomError,
        BadRequest,
        InvalidSettings
    }
}
