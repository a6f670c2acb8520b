/*
 * Defines the assignment operations: three queries listing gateways, terminal licenses and
 * extension licenses, and assign/unassign pairs for gateway ports, extension licenses and terminal
 * licenses. Every assign and unassign call returns AssignmentOperationResponse.
 */
namespace Scout.Plugins.Core.AssignmentApi
{
	public interface IAssignmentApiRepository
	{
		GatewaysInfoResponse GetGatewaysInfo();

		TerminalLicensesResponse GetTerminalLicenses();

		/// <summary>
		/// The only query that takes a request, scoping the result to one company.
		/// </summary>
		ExtensionLicensesResponse GetExtensionLicenses(ExtensionLicensesRequest request);

		AssignmentOperationResponse AssignTerminalsOnGatewaysPort(AssignTerminalsOnGatewayPortRequest request);

		AssignmentOperationResponse UnassignTerminalsFromGatewayPort(UnassignTerminalsFromGatewayPortRequest request);

		AssignmentOperationResponse AssignUnitsOnExtensionLicense(AssignUnitsOnExtensionLicenseRequest request);

		AssignmentOperationResponse UnassignUnitsFromExtensionLicense(UnassignUnitsFromExtensionLicenseRequest request);

		AssignmentOperationResponse AssignTerminalsOnTerminalLicense(AssignTerminalsOnTerminalLicenseRequest request);

		AssignmentOperationResponse UnassignTerminalsFromTerminalLicense(UnassignTerminalsFromTerminalLicenseRequest request);
	}

}
