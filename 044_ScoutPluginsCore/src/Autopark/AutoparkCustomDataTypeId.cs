/*
 * Holds a fixed GUID, exposed as BasingCustomDataTypeId, for basing custom data.
 */
using System;

namespace Scout.Plugins.Core.Autopark
{
	public static class AutoparkCustomDataTypeId
	{
		public static readonly Guid BasingCustomDataTypeId = new Guid("0A3B24E6-35D7-4F1A-A2E3-DDF3FD1B325B");
	}
}
