using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Retranslations
{
    /// <summary>
    /// Состояние ретранслятора и его дублирований.
    /// </summary>
    public sealed class RetranslatorStatusDto
    {
        /// <summary>
        /// Идентификатор ретранслятора.
        /// </summary>
        public readonly int RetranslatorId;

        /// <summary>
        /// Признак того, что ретранслятор запущен; null, если неизвестно.
        /// </summary>
        public readonly bool? IsStarted;

        /// <summary>
        /// Число терминалов.
        /// </summary>
        public readonly uint TotalTerminals;

        /// <summary>
        /// Занятая память.
        /// </summary>
        public readonly ulong MemoryUsed;

        /// <summary>
        /// Время последнего обновления (UTC).
        /// </summary>
        public readonly DateTime LastUpdateTimestampUtc;

        /// <summary>
        /// Время работы.
        /// </summary>
        public readonly TimeSpan UpTime;

        /// <summary>
        /// Время запуска (UTC).
        /// </summary>
        public readonly DateTime StartedTimestampUtc;

        /// <summary>
        /// Состояния дублирований.
        /// </summary>
        public readonly IReadOnlyCollection<RetranslationStatusDto> RetranslationStatuses;

        /// <summary>
        /// Название ретранслятора.
        /// </summary>
        public readonly string RetranslatorName;

        public RetranslatorStatusDto(int retranslatorId, bool? isStarted, uint totalTerminals, ulong memoryUsed, DateTime lastUpdateTimestampUtc, TimeSpan upTime, DateTime startedTimestampUtc, IReadOnlyCollection<RetranslationStatusDto> retranslationStatuses, string retranslatorName)
        {
            this.RetranslatorId = retranslatorId;
            this.IsStarted = isStarted;
            this.TotalTerminals = totalTerminals;
            this.MemoryUsed = memoryUsed;
            this.LastUpdateTimestampUtc = lastUpdateTimestampUtc;
            this.UpTime = upTime;
            this.StartedTimestampUtc = startedTimestampUtc;
            this.RetranslationStatuses = retranslationStatuses;
            this.RetranslatorName = retranslatorName;
        }
    }
}
