/*
 * Polls the desktop-commands repository on a worker and hands newly seen commands to the consumer
 * callback. Each poll asks for commands since the latest BeginTimeUtc received, or since Start
 * before anything has arrived. A set of processed ids filters out commands delivered again. Start
 * must run before polling because it sets the start time and creates the id set; a second Start
 * resets both but keeps the last received time.
 */
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Workers;
using Scout.Plugins.Core.DesktopCommands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Scout.Plugins.Core.Client.DesktopCommands
{
	public sealed class DesktopCommandsController
	{
		private readonly IDesktopCommandsRepository _repository;
		private readonly Action<List<DesktopCommandDto>> _onNewNotificationsCallback;

		private DateTime? _lastReceiveDateTimeUtc;
		private DateTime _startTimeUtc;
		private ScoutWorker _notificationsWorker;

		private HashSet<Guid> _processedCmdIds = null;

		public DesktopCommandsController(IDesktopCommandsRepository repository, Action<List<DesktopCommandDto>> consume)
		{
			if (repository == null)
			{
				throw new ArgumentNullException(nameof(IDesktopCommandsRepository));
			}

			if (consume == null)
			{
				throw new ArgumentNullException(nameof(consume));
			}

			_repository = repository;
			_onNewNotificationsCallback = consume;
		}

		public void Start(TimeSpan notificationCheckPeriod)
		{
			_startTimeUtc = DateTime.UtcNow;
			_processedCmdIds = new HashSet<Guid>();
			_notificationsWorker = WorkerController.Instance.StartWorker(notificationCheckPeriod, TimeSpan.FromSeconds(5.0), CheckCmds);
		}

		public void Stop()
		{
			WorkerController.Instance.CloseWorker(_notificationsWorker);
		}

		private void CheckCmds()
		{
			try
			{
				DesktopCommandsRequest request = new DesktopCommandsRequest
				{
					MinTimeUtc = _lastReceiveDateTimeUtc ?? _startTimeUtc
				};

				DesktopCommandsResponse response = _repository.GetCommandsSince(request);

				List<DesktopCommandDto> cmds = new List<DesktopCommandDto>();
				if (response != null)
				{
					if (response.Commands != null && response.Commands.Count > 0)
					{
						// The latest BeginTimeUtc sorts last and becomes the next poll's lower
						// bound; commands at that moment may come back, so the id check below
						// skips them.
						var commands = response.Commands.OrderBy(x => x?.BeginTimeUtc);
						DateTime? lastBeginTimeUtc = commands.LastOrDefault()?.BeginTimeUtc;
						if (lastBeginTimeUtc != null)
						{
							_lastReceiveDateTimeUtc = lastBeginTimeUtc;
						}

						foreach (var cmd in commands)
						{
							if (cmd == null)
							{
								continue;
							}

							if (_processedCmdIds?.Contains(cmd.Id) == true)
							{
								continue;
							}

							cmds.Add(cmd);
							// The set grows with each new id until Start replaces it.
							_processedCmdIds.Add(cmd.Id);
						}
					}

					// Called for every non-null response, with an empty list when nothing is new.
					_onNewNotificationsCallback.Invoke(cmds);
				}
			}
			catch (Exception ex)
			{
				// Errors are only logged, not rethrown.
				LogManager.ExceptionLog.ErrorException("DesktopCommandsController.CheckCmds", ex);
			}
		}
	}
}
