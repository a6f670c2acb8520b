namespace Scout.Plugins.Core.TerminalSpams
{
	/// <summary>
	/// Message counts per object; on failure IsSuccessful is false and ErrorText says why.
	/// </summary>
	public class ObjectsMessageCountResponse
	{
		public ObjectMessageCount[] Datas { get; set; }

		public bool IsSuccessful { get; set; }

		public string ErrorText { get; set; }
	}
}
