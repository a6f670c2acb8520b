/*
 * Plain data record for one user action: account, action and client details, a timestamp, and text
 * fields, serialized field by field by UserActionWriter.
 */
using System;

namespace Scout.Plugins.Core.UserActions
{
	public class UserActionDto
	{
		public int UserActionId { get; set; }
		public int AccountId { get; set; }
		/// <summary>
		/// Held as a plain int, not as the UserActionType enum.
		/// </summary>
		public int ActionType { get; set; }
	    public int ClientType { get; set; }
	    public string ClientVersion { get; set; }
	    public DateTime TimeStampUtc { get; set; }
	    public string Target { get; set; }
	    public string ActionName { get; set; }
	    public string ActionDescription { get; set; }
	    public int ActionResult { get; set; }
	}
}
