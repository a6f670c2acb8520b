/*
 * Carries one device-message slice: an optional starting point and a read-only list of later
 * points, both stored as passed in.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.DataSlicing;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.DeviceMessages
{
    public class DeviceMessageSlice : ISliceData
    {
        public DeviceMessageSlice(DeviceMessagesSlicePoint? initialValue, IReadOnlyList<DeviceMessagesSlicePoint> changes)
        {
            InitialPoint = initialValue;
            Points = changes;
        }

        public IReadOnlyList<DeviceMessagesSlicePoint> Points { get; private set; }

        /// <summary>
        /// Null when the slice has no initial point; the writer records this as a false presence
        /// flag.
        /// </summary>
        public DeviceMessagesSlicePoint? InitialPoint { get; private set; }
    }


}
