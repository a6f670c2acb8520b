namespace Scout.Plugins.Core.Accounts
{
	/// <summary> Информация о количестве пользователей. </summary>
	public class UsersCountingInfo
	{
		/// <summary> Все пользователи. </summary>
		public long TotalUsersCount { get; private set; }

		/// <summary> Пользователи OnLine. </summary>
		public long OnlineUsersCount { get; private set; }

		/// <summary> Заполнены ли реальными данными поля информации об аккаунтах. </summary>
		public bool HasResult { get; private set; }

		/// <summary>
		/// Private so that a result without counts can be created only by CreateFailedResult.
		/// </summary>
		private UsersCountingInfo() { }

		/// <summary> Создает результат неудачной операции. </summary>
		public static UsersCountingInfo CreateFailedResult()
		{
			// Both counts stay 0 here. HasResult = false tells this apart from a real result where
			// both counts are 0.
			return new UsersCountingInfo { HasResult = false };
		}

		/// <summary> Создает информацию о количестве пользователей. </summary>
		public UsersCountingInfo(long totalUsersCount, long usersCountOnline)
		{
			TotalUsersCount = totalUsersCount;
			OnlineUsersCount = usersCountOnline;
			// The public constructor always marks the counts as real data, including when both are
			// 0.
			HasResult = true;
		}
	}
}
