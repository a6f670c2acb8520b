/*
 * Immutable snapshot of one terminal's online state: the constructor fills readonly fields once
 * and nothing changes them afterwards. Apart from TerminalId, every field is a nullable value or a
 * reference, so each part can be absent. The fields mirror UnitOnlineDataDto, with TerminalId in
 * place of UnitId, and the driver part reuses UnitOnlineDataDriverDto.
 */
namespace Scout.Plugins.Core.OnlineData
{
    using System;
    using System.Collections.Generic;

    using Scout.Infrastructure.Devices;
    using Scout.Infrastructure.Geo;
    using Scout.Plugins.Core.Sensors;

    public class TerminalOnlineDataDto
    {
        public readonly int TerminalId;

        public readonly DeviceId? DeviceId;

        public readonly DateTime? LastMessageTime;

        public readonly DateTime? NavigationTime;

        public readonly Navigation? CurrentNavigation;

        /// <summary>
        /// Three states: true, false, or null when validity is not given.
        /// </summary>
        public readonly bool? IsCurrentNavigationValid;

        /// <summary>
        /// Held separately from CurrentNavigation, and each of the two can be null independently.
        /// </summary>
        public readonly Navigation? LastValidNavigation;

        public readonly string Address;

        public readonly UnitOnlineDataDriverDto Driver;

        public readonly DateTime? ConnectionTime;

        public readonly int? TotalMessageCount;

        /// <summary>
        /// The list is stored as passed, not copied, so changes to the caller's underlying list
        /// show through here.
        /// </summary>
        public readonly IReadOnlyList<SensorValue> SensorValues;

        public TerminalOnlineDataDto(
            int terminalId,
            DeviceId? deviceId,
            DateTime? lastMessageTime,
            DateTime? navigationTime,
            Navigation? currentNavigation,
            bool? isCurrentNavigationValid,
            Navigation? lastValidNavigation,
            string address,
            UnitOnlineDataDriverDto driver,
            DateTime? connectionTime,
            int? totalMessageCount,
            IReadOnlyList<SensorValue> sensorValues)
        {
            TerminalId = terminalId;
            DeviceId = deviceId;
            LastMessageTime = lastMessageTime;
            NavigationTime = navigationTime;
            CurrentNavigation = currentNavigation;
            IsCurrentNavigationValid = isCurrentNavigationValid;
            LastValidNavigation = lastValidNavigation;
            Address = address;
            Driver = driver;
            ConnectionTime = connectionTime;
            TotalMessageCount = totalMessageCount;
            SensorValues = sensorValues;
        }
    }
}
