/*
 * Gives the current wall-clock time in the signed-in user's Olson time zone by converting UTC now
 * through ScoutTimeZone. With no connection, user or zone id, an unknown zone, or a failed
 * conversion, it returns the machine's local time instead.
 */
using System;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.TimeZone;

namespace Scout.Plugins.Core.Client.DateHelpers
{
	public static class DateTimeHelper
	{
		public static DateTime Now
		{
			get
			{
				string olsonId = ScoutServerConnection.Instance?.GetCurrentConnection()?.GetCurrentUser()?.TimeZoneOlsonId;
				if (string.IsNullOrEmpty(olsonId))
				{
					return DateTime.Now;
				}

				return GetDateTimeNow(olsonId);
			}
		}

		private static DateTime GetDateTimeNow(string olsonId)
		{
			ScoutTimeZone timeZone = ScoutTimeZone.GetTimeZone(olsonId);
			if (timeZone == null)
			{
				return DateTime.Now;
			}

			DateTime systemDateTime = DateTime.UtcNow;

			try
			{
				DateTime scoutDateTime = timeZone.ConvertToLocal(systemDateTime);
				return scoutDateTime;
			}
			catch (Exception)
			{
				return DateTime.Now;
			}
		}
	}
}
