/*
 * Event arguments carrying a terminal configuration. The parameterless constructor leaves
 * Configuration null for the caller to set.
 */
using System;

namespace Scout.Plugins.Core.Terminals
{
	public class TerminalConfigurationEventArgs : EventArgs
	{
		#region Public Properties

		public TerminalConfiguration Configuration { get; set; }

		#endregion

		#region Constructors and Destructors

		public TerminalConfigurationEventArgs()
		{
		}

		public TerminalConfigurationEventArgs(TerminalConfiguration configuration)
		{
			Configuration = configuration;
		}

		#endregion
	}
}
