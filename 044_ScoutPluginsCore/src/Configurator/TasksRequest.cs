/*
 * Task ids, change date and session for task state and statistics queries.
 */
using System;

namespace Scout.Plugins.Core.Configurator
{
	public class TasksRequest
	{
		public Guid[] TaskIds { get; set; }

		public DateTime ChangeDate { get; set; }

		public string SessionId { get; set; }
	}
}
