/*
 * Byte-backed choice between assigning and unassigning a port, with Assign as zero.
 */
namespace Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Model
{
    public enum PortAssignmentActionType : byte
    {
        Assign = 0,
        Unassign = 1
    }
}
