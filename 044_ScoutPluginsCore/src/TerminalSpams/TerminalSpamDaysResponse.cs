namespace Scout.Plugins.Core.TerminalSpams
{
	/// <summary>
	/// Spam days per terminal; on failure IsSuccessful is false and ErrorText says why.
	/// </summary>
	public class TerminalSpamDaysResponse
	{
		public TerminalSpamDaysResponse(TerminalSpamDayInfo[] terminalInfos, bool isSuccessful, string errorText)
		{
			TerminalInfos = terminalInfos;
			IsSuccessful = isSuccessful;
			ErrorText = errorText;
		}

		public TerminalSpamDayInfo[] TerminalInfos { get; }

		public bool IsSuccessful { get; }

		public string ErrorText { get; }
	}
}
