/*
 * Wraps the terminal online data records in one array.
 */
namespace Scout.Plugins.Core.OnlineData
{
	public class TerminalOnlineDataDtoCollection
	{
		#region Constructors and Destructors

		public TerminalOnlineDataDtoCollection()
		{
			// Starts as an empty array, so a new instance never has a null Terminals.
			this.Terminals = new TerminalOnlineDataDto[0];
		}

		#endregion

		#region Public Properties

		public TerminalOnlineDataDto[] Terminals { get; set; }

		#endregion
	}
}
