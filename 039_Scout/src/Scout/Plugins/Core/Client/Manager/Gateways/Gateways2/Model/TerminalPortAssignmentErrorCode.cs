/*
 * Byte-backed error codes for a terminal port assignment, where zero means Unknown.
 */
namespace Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Model
{
    public enum TerminalPortAssignmentErrorCode : byte
    {
        Unknown = 0,
        Custom = 1,
        PortNotFound = 2,
        UpdateResponseIsNull = 3
    }
}
