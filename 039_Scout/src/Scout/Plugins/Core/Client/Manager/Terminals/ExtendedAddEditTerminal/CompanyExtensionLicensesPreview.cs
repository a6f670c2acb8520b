/*
 * Holds a company id together with a read-only collection of extension license preview DTOs. The
 * constructor stores both exactly as given, and the private setters leave no other way to replace
 * them afterwards.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.Plugins.Core.Licensing;
namespace Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddEditTerminal
{
	public class CompanyExtensionLicensesPreview
	{
		public IReadOnlyCollection<ExtensionLicensePreviewDto> Licenses
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public int CompanyId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CompanyExtensionLicensesPreview(IReadOnlyCollection<ExtensionLicensePreviewDto> licenses, int companyId)
		{
			CompanyId = companyId;
			Licenses = licenses;
		}
	}
}
