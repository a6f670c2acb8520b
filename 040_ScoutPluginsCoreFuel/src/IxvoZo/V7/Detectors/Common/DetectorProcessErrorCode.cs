/*
 * Byte-coded detector failure kinds, numbered Unknown = 0 through InvalidSettings = 3.
 */
namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Detectors.Common
{
    internal enum DetectorProcessErrorCode : byte
    {
        Unknown,
        CustomError,
        BadRequest,
        InvalidSettings
    }
}
