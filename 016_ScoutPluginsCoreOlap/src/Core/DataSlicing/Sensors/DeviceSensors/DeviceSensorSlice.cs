/*
 * Plain data objects for a device sensor slice. A slice holds a read-only list of items. Each item
 * pairs a sensor identity with an optional initial point and an optional final point. Each point
 * carries a UTC timestamp, a ClrType tag and a boxed value. Every property has a private setter,
 * so values are fixed once the constructor runs.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.DeviceSensors
{
    using System;
    using System.Collections.Generic;
    using Scout.Plugins.Core.Devices;
    using Scout.Plugins.Core.Olap.DataSlicing;
    using Scout.Infrastructure.Serialization;

    public class DeviceSensorSlice : ISliceData
    {
        #region Constructor

        public DeviceSensorSlice(IReadOnlyList<DeviceSensorSliceItem> items)
            : base()
        {
            // Stores the list reference exactly as passed in; a null list is accepted.
            Items = items;
        }

        #endregion

        #region Items

        public IReadOnlyList<DeviceSensorSliceItem> Items
        {
            get;
            private set;
        }

        #endregion
    }

    public class DeviceSensorSliceItem
    {
        #region Constructor

        /// <summary>
        /// Either point may be null, and the device sensor readers leave it null whenever the
        /// stream's presence flag for that point is false.
        /// </summary>
        public DeviceSensorSliceItem(DeviceSensorIdentity sensorIdentity, DeviceSensorSlicePoint? initialPoint, DeviceSensorSlicePoint? finalPoint)
            : base()
        {
            SensorIdentity = sensorIdentity;
            InitialPoint = initialPoint;
            FinalPoint = finalPoint;
        }

        #endregion

        #region SensorIdentity

        public DeviceSensorIdentity SensorIdentity
        {
            get;
            private set;
        }

        #endregion

        #region InitialPoint

        public DeviceSensorSlicePoint? InitialPoint
        {
            get;
            private set;
        }

        #endregion

        #region FinalPoint

        public DeviceSensorSlicePoint? FinalPoint
        {
            get;
            private set;
        }

        #endregion
    }

    public struct DeviceSensorSlicePoint
    {
        #region Constructor

        /// <summary>
        /// Chaining to this() zero-initialises the struct, so the auto-properties can be assigned
        /// inside the constructor.
        /// </summary>
        public DeviceSensorSlicePoint(DateTime timestampUtc, ClrType valueType, ValueType value)
            : this()
        {
            TimestampUtc = timestampUtc;
            ValueType = valueType;
            Value = value;
        }

        #endregion

        #region TimestampUtc

        public DateTime TimestampUtc
        {
            get;
            private set;
        }

        #endregion

        #region ValueType

        public ClrType ValueType
        {
            get;
            private set;
        }

        #endregion

        #region Value

        /// <summary>
        /// Holds the boxed value. The readers build it by passing the ValueType tag to
        /// ReadValueType, so the tag and the boxed type are expected to agree.
        /// </summary>
        public ValueType Value
        {
            get;
            private set;
        }

        #endregion
    }
}
