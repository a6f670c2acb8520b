/*
 * Describes one terminal license by Guid binding id and name.
 */
using System;

namespace Scout.Plugins.Core.AssignmentApi
{
	public class TerminalLicenseInfo
	{
        #region Properties

        public Guid BindingId { get; set; }

		public string Name { get; set; }

        #endregion Properties
    }
}
