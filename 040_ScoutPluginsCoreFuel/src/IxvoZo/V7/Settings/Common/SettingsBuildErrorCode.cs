/*
 * Byte-coded settings build failure kinds, numbered Unknown = 0 through Serialization = 3.
 */
namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Settings.Common
{
    internal enum SettingsBuildErrorCode : byte
    {
        Unknown,
        CustomError,
        InvalidConfiguration,
        Serialization
    }
}
