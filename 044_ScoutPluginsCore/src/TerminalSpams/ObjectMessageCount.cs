namespace Scout.Plugins.Core.TerminalSpams
{
	public class ObjectMessageCount
	{
		public int ObjectId { get; set; }

		public int MessageCount { get; set; }
	}
}
