/*
 * Asks for the extension licenses of one company, by id.
 */
namespace Scout.Plugins.Core.AssignmentApi
{
	public class ExtensionLicensesRequest
	{
		public ExtensionLicensesRequest(int companyId)
		{
			this.CompanyId = companyId;
		}

		public int CompanyId { get; set; }
	}
}
