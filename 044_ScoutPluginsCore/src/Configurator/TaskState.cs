/*
 * Holds task progress: a byte TryCount (0 to 255), the last frame number, a double ProcessState
 * and a ConfigurationState.
 */
namespace Scout.Plugins.Core.Configurator
{
	public class TaskState
	{
		public byte TryCount { get; set; }
		public int LastFrameNumber { get; set; }
		public double ProcessState { get; set; }
		public ConfigurationState ConfigurationState { get; set; }
	}
}
