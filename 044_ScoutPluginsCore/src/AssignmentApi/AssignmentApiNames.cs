/*
 * Holds the handler name and the method-name strings that AssignmentApiRepositoryProxy passes to
 * ICommunicator.Send to pick each operation.
 */
namespace Scout.Plugins.Core.AssignmentApi
{
    class AssignmentApiNames
    {
        /// <summary>
        /// Every call from the proxy goes to this one handler; only the method string varies per
        /// operation.
        /// </summary>
        public const string Handler = "AssignmentApiRepository";

        public const string GetGatewaysInfoMethod = "GetGatewaysInfo";
        public const string GetTerminalLicensesMethod = "GetTerminalLicenses";
        public const string GetExtensionLicensesMethod = "GetExtensionLicenses";

        /// <summary>
        /// The assign and unassign strings come in pairs, one pair per target: gateway port,
        /// extension license and terminal license.
        /// </summary>
        public const string AssignTerminalsOnGatewaysPortMethod = "AssignTerminalsOnGatewaysPort";
        public const string UnassignTerminalsFromGatewayPortMethod = "UnassignTerminalsFromGatewayPort";

        public const string AssignUnitsOnExtensionLicenseMethod = "AssignUnitsOnExtensionLicense";
        public const string UnassignUnitsFromExtensionLicenseMethod = "UnassignUnitsFromExtensionLicense";

        public const string AssignTerminalsOnTerminalLicenseMethod = "AssignTerminalsOnTerminalLicense";
        public const string UnassignTerminalsFromTerminalLicenseMethod = "UnassignTerminalsFromTerminalLicenseMethod";
    }
}
