/*
 * Summarises a configuration task: completion flag, comment, creation and last-change times in
 * UTC, creator account id and login, and its TaskState.
 */
using System;

namespace Scout.Plugins.Core.Configurator
{
	public class ConfigurationTaskInfo
	{
		public Guid TaskId { get; set; }
		public bool IsTaskCompleted { get; set; }
		public string Comment { get; set; }
		public DateTime CreatedDateUtc { get; set; }
		public DateTime LastChangedUtc { get; set; }
		public int CreatorAccountId { get; set; }
		public string CreatorLogin { get; set; }
		public TaskState State { get; set; }
	}
}
