using System.Collections.Generic;

namespace Scout.Plugins.Core.Accounts.Serialization
{
	/// <summary> Должности аккаунта. </summary>
	public class AccountPositions
	{
		/// <summary> Идентификатор аккаунта. </summary>
		public int AccountId { get; private set; }
		
		/// <summary> Идентификаторы должностей. </summary>
		public IReadOnlyCollection<int> PositionIds { get; private set; }

		/// <summary> Конструктор. </summary>
		/// <param name="accountId"> Идентификатор аккаунта. </param>
		/// <param name="positionIds"> Идентификаторы должностей. </param>
		public AccountPositions(int accountId, IReadOnlyCollection<int> positionIds)
		{
			// The collection of position ids is stored as given; it may be empty.
			AccountId = accountId;
			PositionIds = positionIds;
		}
	}
}
