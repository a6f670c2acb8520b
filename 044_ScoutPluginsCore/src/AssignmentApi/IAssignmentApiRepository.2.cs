/*
 * Declares a repository contract for license and port assignment. It reads gateway info, terminal
 * licenses and extension licenses, and offers paired assign and unassign calls that bind terminals
 * to a gateway port or a terminal license, and units to an extension license. Every assign and
 * unassign call returns an AssignmentOperationResponse, so callers handle all of these changes
 * through one result type.
 */
using Scout.Infrastructure.Repositories;

namespace Scout.Plugins.Core.AssignmentApi
{
    /// <summary>
    /// Among the reads, only GetExtensionLicenses takes a request; GetGatewaysInfo and
    /// GetTerminalLicenses take no arguments.
    /// </summary>
    public interface IAssignmentApiRepository : IRepository
    {
        /// <summary>
        /// СПТО5
        /// </summary>
        GatewaysInfoResponse GetGatewaysInfo();
        /// <summary>
        /// СПТО3
        /// </summary>
        AssignmentOperationResponse AssignTerminalsOnGatewaysPort(AssignTerminalsOnGatewayPortRequest portRequest);
        /// <summary>
        /// СПТО6
        /// </summary>
        AssignmentOperationResponse UnassignTerminalsFromGatewayPort(UnassignTerminalsFromGatewayPortRequest portRequest);
        /// <summary>
        /// СПТО7
        /// </summary>
        TerminalLicensesResponse GetTerminalLicenses();

        /// <summary>
        /// СПТО8
        /// </summary>
        AssignmentOperationResponse AssignTerminalsOnTerminalLicense(AssignTerminalsOnTerminalLicenseRequest request);


        /// <summary>
        /// СПТО9
        /// </summary>
        AssignmentOperationResponse UnassignTerminalsFromTerminalLicense(UnassignTerminalsFromTerminalLicenseRequest request);
        /// <summary>
        /// СПТО1
        /// </summary>
        ExtensionLicensesResponse GetExtensionLicenses(ExtensionLicensesRequest request);
        /// <summary>
        /// СПТО2
        /// </summary>
        AssignmentOperationResponse AssignUnitsOnExtensionLicense(AssignUnitsOnExtensionLicenseRequest request);

        /// <summary>
        /// СПТО4
        /// </summary>
        AssignmentOperationResponse UnassignUnitsFromExtensionLicense(UnassignUnitsFromExtensionLicenseRequest request);
    }
}
