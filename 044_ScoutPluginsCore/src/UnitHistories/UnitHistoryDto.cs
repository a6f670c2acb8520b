/*
 * Plain data holders for one unit history record and for an array of such records; the properties
 * carry no logic of their own.
 */
using System;

namespace Scout.Plugins.Core.UnitHistories
{
	public class UnitHistoryDto
	{
		public virtual int Id { get; set; }
		public virtual string SerialId { get; set; }
		public virtual Guid? DeviceType { get; set; }

		public virtual string Username { get; set; }

		public virtual int UnitId { get; set; }

		public virtual DateTime ChangeTimeUtc { get; set; }
	}

	public class UnitHistoryDtoCollection
	{
		public UnitHistoryDto[] UnitHistories { get; set; }
	}
}
