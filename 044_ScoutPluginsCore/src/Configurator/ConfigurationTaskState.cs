/*
 * Stores a configuration task's state as raw bytes, with a completion flag, comment, UTC timestamp
 * and creator login.
 */
using System;

namespace Scout.Plugins.Core.Configurator
{
	public class ConfigurationTaskState
	{
		public Guid TaskId { get; set; }
		public byte[] State { get; set; }
		public bool IsTaskCompleted { get; set; }
		public string Comment { get; set; }
		public DateTime TimestampUtc { get; set; }
		public string CreatorLogin { get; set; }
	}
}
