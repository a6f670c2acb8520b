/*
 * Returns the list of terminal licenses, each a binding id and name.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.AssignmentApi
{
	public class TerminalLicensesResponse
	{
		public IReadOnlyList<TerminalLicenseInfo> Licenses { get; set; }
	}
}
