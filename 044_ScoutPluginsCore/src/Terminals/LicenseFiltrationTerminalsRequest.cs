/*
 * Pairs a binding Guid with a license filter, both fixed after construction. ToString returns only
 * the Guid text, so the filter never appears in formatted output.
 */
using System;

namespace Scout.Plugins.Core.Terminals
{
    public class LicenseFiltrationTerminalsRequest
    {
        public LicenseFiltrationTerminalsRequest(
            Guid bindingId,
            TerminalLicenseFilter terminalLicenseFilterType)
        {
            BindingId = bindingId;
            TerminalLicenseFilter = terminalLicenseFilterType;
        }

        public Guid BindingId { get; private set; }
        public TerminalLicenseFilter TerminalLicenseFilter { get; private set; }

        public override string ToString()
        {
            return BindingId.ToString();
        }
    }
}
