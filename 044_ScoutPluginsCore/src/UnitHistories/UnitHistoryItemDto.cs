/*
 * Plain data record of one unit history entry: which unit, optional device, UTC change time and
 * login.
 */
using System;
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.UnitHistories
{
	public class UnitHistoryItemDto
	{
		public int Id { get; set; }

		public int UnitId { get; set; }

		public DeviceId? DeviceId { get; set; }

		public DateTime ChangeTimeUtc { get; set; }

		public string Login { get; set; }
	}
}
