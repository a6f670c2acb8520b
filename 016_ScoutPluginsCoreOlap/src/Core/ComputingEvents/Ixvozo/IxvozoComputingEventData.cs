using System;

namespace Scout.Plugins.Core.Olap.Core.ComputingEvents.Ixvozo
{
    /// <summary>
    /// Carries one fuel event as immutable fields. Its binary form is produced by
    /// IxvozoComputingEventSerializer, so adding, removing or reordering fields means changing
    /// both sides of that serializer and its Version.
    /// </summary>
    public class IxvozoComputingEventData : Olap.ComputingEvents.IComputingEventData
    {
        // Unit-side processing data:

        /// <summary>
        /// Номер датчика уровня топлива для уточнения бака, по которому сформировалось событие.
        /// </summary>
        public readonly ushort SensorNumber;


        // Event data:
        
        /// <summary>
        /// Тип актуального события по топливу (Заправка / Слив).
        /// </summary>
        public readonly Core.Ixvozo.IxvozoFuelEventType FuelEventType;

        /// <summary>
        /// Время подтверждения события.
        /// </summary>
        public readonly DateTime TimestampUtc;

        /// <summary>
        /// Время начала периода события.
        /// </summary>
        public readonly DateTime PeriodBeginUtc;

        /// <summary>
        /// Время окончания периода события.
        /// </summary>
        public readonly DateTime PeriodEndUtc;

        /// <summary>
        /// Количество топлива до события.
        /// </summary>
        public readonly double BeginFuelVolumeL;

        /// <summary>
        /// Количество топлива после события.
        /// </summary>
        public readonly double EndFuelVolumeL;

        /// <summary>
        /// Количество топлива, которое было залито или слито во время события.
        /// </summary>
        public readonly double EventFuelVolumeL;

        /// <summary>
        /// Географические координаты места совершения события.
        /// </summary>
        public readonly Infrastructure.Geo.Location? Location;

        /// <summary>
        /// Stores the values as given without any checks. For example, Begin 40 L, End 90 L and
        /// Event 50 L are kept even if the three do not agree.
        /// </summary>
        public IxvozoComputingEventData(ushort sensorNumber, Core.Ixvozo.IxvozoFuelEventType fuelEventType,
            DateTime timestampUtc, DateTime periodBeginUtc, DateTime periodEndUtc,
            double beginFuelVolumeL, double endFuelVolumeL, double eventFuelVolumeL, Infrastructure.Geo.Location? location)
        {
            SensorNumber = sensorNumber;
            FuelEventType = fuelEventType;
            TimestampUtc = timestampUtc;
            PeriodBeginUtc = periodBeginUtc;
            PeriodEndUtc = periodEndUtc;
            BeginFuelVolumeL = beginFuelVolumeL;
            EndFuelVolumeL = endFuelVolumeL;
            EventFuelVolumeL = eventFuelVolumeL;
            Location = location;
        }
    }
}
