/*
 * Byte-sized codes for device configuration. The states count up from Waiting at 0, while
 * Unavailable and Aborted sit at 254 and 255, away from the task kinds' sequence.
 */
namespace Scout.Plugins.Core.Configurator
{
	public enum ConfigurationState : byte
	{
		Waiting,
		Flashing,
		Finished,
		Unavailable = 254,
		Aborted = 255
	}

	public enum ConfigurationTaskType : byte
	{
		UpdateFirmWare,
		UpdateWireConfig,
		SetWorkMode,
		UpdateMainConfig,
		SetPassword,
		SetId,
		ClearPassword,
		GetEventsLog,
		GetDebugData,
		Reset,
		GetNodeInfo,
		SendCommand,
		GetTerminalList,
		GetDebugMessages,
		TransferFile,
		GetDebugInfo
	}
}
