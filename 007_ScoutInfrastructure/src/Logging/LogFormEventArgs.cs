/*
 * Event arguments that carry a log entry to a handler, with flags for showing debug text and for
 * modality; modality defaults to true.
 */
using System;

namespace Scout.Infrastructure.Logging
{
	public class LogFormEventArgs : EventArgs
	{
		public LogFormEventArgs(LogEntry logEntry, bool showDebugText, bool isModal = true)
		{
			LogEntry = logEntry;
			ShowDebugText = showDebugText;
			IsModal = isModal;
		}

		public LogEntry LogEntry { get; set; }

		public bool ShowDebugText { get; set; }

		public bool IsModal { get; set; }
	}
}
