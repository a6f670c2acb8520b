/*
 * Query for one account's user actions between a begin time and an end time.
 */
using System;

namespace Scout.Plugins.Core.UserActions
{
	public class UserActionRequest
	{
		public int AccountId { get; set; }
		public DateTime BeginDateTime { get; set; }
		public DateTime EndDateTime { get; set; }

		public UserActionRequest(int accountId, DateTime beginDateTime, DateTime endDateTime)
		{
			this.AccountId = accountId;
			this.BeginDateTime = beginDateTime;
			this.EndDateTime = endDateTime;
		}

		/// <summary>
		/// Leaves AccountId at 0 and both dates at DateTime.MinValue until they are set.
		/// </summary>
		public UserActionRequest()
		{
			
		}
	}
}
