/*
 * Holds the sensor chart choices for each unit under one fixed setting id. The map key is an
 * integer unit id and the value is a read-only list of sensor entries.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.Charts.Settings
{
    internal sealed class SensorChartSetting : ISetting
    {
        /// <summary>
        /// This id links SettingId, SensorSettingInfo and the unregistration in
        /// ChartsModule.UnPlug.
        /// </summary>
        public static readonly Guid Id = new Guid("15FAC053-F8E4-4B22-953A-992875E20EDB");

        private readonly Dictionary<int, IReadOnlyList<SensorSettingData>> _sensorSettingsByUnit;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SensorChartSetting(Dictionary<int, IReadOnlyList<SensorSettingData>> sensorSettingsByUnit)
        {
            // Stores the given dictionary without copying it, so the caller and this setting share
            // one map. Clone is the path that copies.
            _sensorSettingsByUnit = sensorSettingsByUnit;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SensorChartSetting()
        {
            _sensorSettingsByUnit = new Dictionary<int, IReadOnlyList<SensorSettingData>>();
        }

        public Guid SettingId => Id;

        /// <summary>
        /// Exposes the live dictionary, so callers can edit entries in place.
        /// </summary>
        public Dictionary<int, IReadOnlyList<SensorSettingData>> SensorSettingsByUnit => _sensorSettingsByUnit;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ISetting Clone()
        {
            // The clone gets its own dictionary, so a change to one object's map does not show
            // through the other; the read-only sensor lists are shared.
            return new SensorChartSetting(new Dictionary<int, IReadOnlyList<SensorSettingData>>(SensorSettingsByUnit));
        }
    }
}
