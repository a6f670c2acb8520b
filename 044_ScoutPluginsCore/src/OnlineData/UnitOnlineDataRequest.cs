/*
 * Describes a unit online-data query: which unit ids to read, which optional parts to return
 * through the Need flags, and which sensors to report. Properties are set only in the constructor,
 * and none is checked there.
 */
namespace Scout.Plugins.Core.OnlineData
{
    using System.Collections.Generic;

    using Scout.Plugins.Core.Sensors;

    /// <summary>
    /// Описание данных для получения
    /// </summary>
    public class UnitOnlineDataRequest
    {
        public IReadOnlyList<int> UnitIds { get; private set; }

        public bool NeedDeviceId { get; private set; }

        public bool NeedNavigation { get; private set; }

        public bool NeedAddresss { get; private set; }

        public bool NeedDriver { get; private set; }

        public bool NeedConnectionInfo { get; private set; }

        public IReadOnlyList<SensorDefinition> Sensors { get; private set; }

        public UnitOnlineDataRequest(
            IReadOnlyList<int> unitIds,
            bool needDeviceId,
            bool needNavigation,
            bool needAddress,
            bool needDriver,
            bool needConnectionInfo,
            IReadOnlyList<SensorDefinition> sensors)
        {
            // Lists are kept by reference, not copied, so later changes to the caller's list are
            // seen by whoever reads the request.
            UnitIds = unitIds;
            NeedDeviceId = needDeviceId;
            NeedNavigation = needNavigation;
            NeedAddresss = needAddress;
            NeedDriver = needDriver;
            NeedConnectionInfo = needConnectionInfo;
            Sensors = sensors;
        }
    }
}
