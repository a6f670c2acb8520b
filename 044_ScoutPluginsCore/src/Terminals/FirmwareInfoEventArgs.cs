/*
 * Event argument carrying one terminal firmware info object, which is set by the constructor and
 * can be replaced later.
 */
using System;

namespace Scout.Plugins.Core.Terminals
{
	public class FirmwareInfoEventArgs : EventArgs
	{
		public TerminalFirmwareInfo FirmwareInfo { get; set; }

		public FirmwareInfoEventArgs(TerminalFirmwareInfo firmwareInfo)
		{
			FirmwareInfo = firmwareInfo;
		}
	}
}
