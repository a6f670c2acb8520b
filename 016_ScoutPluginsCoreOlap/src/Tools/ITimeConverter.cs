/*
 * Contract that converts single timestamps and date ranges between UTC and the local time zone, in
 * both directions.
 */
using System;

namespace Scout.Plugins.Core.Olap.Tools
{
    public interface ITimeConverter
    {
        DateTime ConvertToLocal(DateTime timestampUtc);
        DateTime ConvertToUtc(DateTime timestampLocal);

        /// <summary>
        /// Переводит от UTC в локальный тайм зону
        /// </summary>
        Infrastructure.DateTimeRange ConvertToLocal(Infrastructure.DateTimeRange periodUtc);

        /// <summary>
        /// Reverse of the range ConvertToLocal, from local time back to UTC.
        /// </summary>
        Infrastructure.DateTimeRange ConvertToUtc(Infrastructure.DateTimeRange periodLocal);
    }
}
