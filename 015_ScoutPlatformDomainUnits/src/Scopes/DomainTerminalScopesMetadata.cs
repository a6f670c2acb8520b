/*
 * Readonly Guid and table name for the terminal-scope domain, assigned once by the static
 * constructor.
 */
using System;

namespace Scout.Platform.Domain.Units.Scopes
{
	public static class DomainTerminalScopesMetadata
	{
		public static readonly Guid DomainId;

		public static readonly string TableName;

		static DomainTerminalScopesMetadata()
		{
			DomainId = new Guid("C3DAD1AD-97D4-4762-8488-7D5D32EFCC1E");
			TableName = "terminal_scopes";
		}
	}
}
