/*
 * Byte-coded plan build failure kinds, numbered Unknown = 0 through Serialization = 4.
 */
namespace Scout.Plugins.Core.Fuel.IxvoZo.V7
{
    public enum PlanBuildErrorCode : byte
    {
        Unknown,
        CustomError,
        BadRequest,
        InvalidConfiguration,
        Serialization
    }
}
