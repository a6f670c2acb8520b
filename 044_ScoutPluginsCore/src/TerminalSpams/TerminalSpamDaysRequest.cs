namespace Scout.Plugins.Core.TerminalSpams
{
	/// <summary>
	/// Asks for the spam days of the given terminals.
	/// </summary>
	public class TerminalSpamDaysRequest
	{
		public TerminalSpamDaysRequest(int[] terminalIds)
		{
			TerminalIds = terminalIds;
		}

		public int[] TerminalIds { get; }
	}
}
