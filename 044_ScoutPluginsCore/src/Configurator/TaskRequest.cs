/*
 * Names one task within a session, used to abort that task.
 */
using System;

namespace Scout.Plugins.Core.Configurator
{
	public class TaskRequest
	{
		public Guid TaskId { get; set; }
		public string SessionId { get; set; }
	}
}
