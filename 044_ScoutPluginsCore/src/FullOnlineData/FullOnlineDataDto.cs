/*
 * Immutable snapshot of one unit's current state, as returned in FullOnlineDataResponse.Data. It
 * holds identifiers, message and navigation times, the current and last valid position, an
 * address, the driver, the connection time and display-ready sensor values. Every field is
 * readonly and set only by the constructor, so a received instance never changes.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.FullOnlineData
{
    public class FullOnlineDataDto
    {
        public readonly int UnitId;
        /// <summary>
        /// Most fields from here on are nullable and may be absent, while UnitId always has a
        /// value.
        /// </summary>
        public readonly int? TerminalId;
        
        public readonly DeviceId? DeviceId;        
        public readonly DateTime? LastMessageTime;        
        public readonly DateTime? NavigationTime;        
        /// <summary>
        /// The current position and the last valid position are kept as separate fields. Reading
        /// CurrentNavigation alone does not tell whether that position passed validation;
        /// IsCurrentNavigationValid carries that as its own nullable flag.
        /// </summary>
        public readonly Navigation? CurrentNavigation;        
        public readonly bool? IsCurrentNavigationValid;        
        public readonly Navigation? LastValidNavigation;        
        public readonly string Address;

        public readonly FullOnlineDataDriverDto Driver;
        public readonly DateTime? ConnectionTime;
        /// <summary>
        /// The constructor stores the list reference as passed, so whoever built the list still
        /// controls its contents.
        /// </summary>
        public readonly IReadOnlyList<FullOnlineDataSensorValue> SensorValues;
        public readonly bool HasLogicalSensors;
        
        public FullOnlineDataDto(int unitId,
            int? terminalId,
            DeviceId? deviceId,
            DateTime? lastMessageTime,
            DateTime? navigationTime,
            Navigation? currentNavigation,
            bool? isCurrentNavigationValid,
            Navigation? lastValidNavigation,
            string address,
            FullOnlineDataDriverDto driver,
            DateTime? connectionTime,
            IReadOnlyList<FullOnlineDataSensorValue> sensorValues,
            bool hasLogicalSensors)
        {
            UnitId = unitId;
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
            SensorValues = sensorValues;
            HasLogicalSensors = hasLogicalSensors;
        }
    }
}
