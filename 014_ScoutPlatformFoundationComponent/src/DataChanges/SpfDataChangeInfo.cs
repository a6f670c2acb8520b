using System;

namespace Scout.Platform.Foundation.Components.DataChanges
{
    /// <summary>
    /// Информация о изменении данных.
    /// </summary>
    /// <typeparam name="TData">Тип данных.</typeparam>
    public struct SpfDataChangeInfo<TData> where TData : class
    {
        /// <summary>
        /// Данные.
        /// </summary>
        public readonly TData Data;

        /// <summary>
        /// Временная метка операции в формате UTC.
        /// </summary>
        public readonly DateTime TimestampUtc;

        /// <summary>
        /// Признак удания данных.
        /// </summary>
        public readonly bool IsRemoved;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="data">Данные.</param>
        /// <param name="timestampUtc">Временная метка операции в формате UTC.</param>
        /// <param name="isRemoved">Признак удания данных.</param>
        public SpfDataChangeInfo(TData data, DateTime timestampUtc, bool isRemoved)
        {
            // A removal may still carry the data, so consumers check IsRemoved before reading
            // Data.
            Data = data;
            TimestampUtc = timestampUtc;
            IsRemoved = isRemoved;
        }
    }
}
