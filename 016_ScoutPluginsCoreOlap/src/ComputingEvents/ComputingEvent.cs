using System;

namespace Scout.Plugins.Core.Olap.ComputingEvents
{
    /// <summary>
    /// Расчетное событие.
    /// </summary>
    public sealed class ComputingEvent
    {
        /// <summary>
        /// Holds the event payload still in serialized form. EventType identifies which serializer
        /// can read EventData.
        /// </summary>
        public readonly int UnitId;
        public readonly DateTime TimestampUtc;
        public readonly Guid EventType;
        public readonly byte[] EventData;

        /// <summary>
        /// The array is stored by reference, so a caller who later changes it also changes this
        /// event.
        /// </summary>
        public ComputingEvent(int unitId, DateTime timestampUtc, Guid eventType, byte[] eventData)
        {
            UnitId = unitId;
            TimestampUtc = timestampUtc;
            EventType = eventType;
            EventData = eventData;
        }
    }

    /// <summary>
    /// Расчетное событие, имеющее порожденный от IComputingEventData тип.
    /// Разделено для возможности иметь общий для расчетных событий тип, но все же отличить события, имеющие порожденный тип (generic)
    /// </summary>
    public sealed class ComputingEvent<TData>
        where TData : class, IComputingEventData
    {
        /// <summary>
        /// Holds the same fields as ComputingEvent, but with the payload already deserialized into
        /// TData.
        /// </summary>
        public readonly int UnitId;
        public readonly DateTime TimestampUtc;
        public readonly Guid EventType;
        public readonly TData EventData;

        public ComputingEvent(int unitId, DateTime timestampUtc, Guid eventType, TData eventData)
        {
            UnitId = unitId;
            TimestampUtc = timestampUtc;
            EventType = eventType;
            EventData = eventData;
        }
    }
}
