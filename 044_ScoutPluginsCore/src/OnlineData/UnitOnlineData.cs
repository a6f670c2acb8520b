/*
 * Holds the immutable data records for online unit queries: UnitOnlineDataDriverDto for driver
 * details and UnitOnlineDataDto for one unit's state. Both set readonly fields once in the
 * constructor and validate nothing. UnitOnlineDataDto has the same fields as TerminalOnlineDataDto
 * except that it is keyed by UnitId, and both use UnitOnlineDataDriverDto for their Driver field.
 */
namespace Scout.Plugins.Core.OnlineData
{
    using System;
    using System.Collections.Generic;

    using Scout.Infrastructure.Devices;
    using Scout.Infrastructure.Geo;
    using Scout.Plugins.Core.Sensors;

    public class UnitOnlineDataDriverDto
    {
        /// <summary>
        /// Stored as given; the constructor does not derive it from the name or token fields.
        /// </summary>
        public readonly bool IsDriverCorrect;

        public readonly string FirstName;

        public readonly string LastName;

        public readonly string PatronymicName;

        public readonly string Token;

        public UnitOnlineDataDriverDto(bool isDriverCorrect, string firstName, string lastName, string patronymicName, string token)
        {
            IsDriverCorrect = isDriverCorrect;
            FirstName = firstName;
            LastName = lastName;
            PatronymicName = patronymicName;
            Token = token;
        }
    }

    public class UnitOnlineDataDto
    {
        public readonly int UnitId;

        public readonly DeviceId? DeviceId;

        public readonly DateTime? LastMessageTime;

        public readonly DateTime? NavigationTime;

        public readonly Navigation? CurrentNavigation;

        /// <summary>
        /// Three states: true, false, or null when validity is not given.
        /// </summary>
        public readonly bool? IsCurrentNavigationValid;

        public readonly Navigation? LastValidNavigation;

        public readonly string Address;

        /// <summary>
        /// Null when no driver data is supplied; the type is shared with TerminalOnlineDataDto.
        /// </summary>
        public readonly UnitOnlineDataDriverDto Driver;

        public readonly DateTime? ConnectionTime;

        public readonly int? TotalMessageCount;

        /// <summary>
        /// Stored as passed, not copied; the readonly field stops reassignment but not changes the
        /// caller makes to the underlying list.
        /// </summary>
        public readonly IReadOnlyList<SensorValue> SensorValues;

        public UnitOnlineDataDto(
            int unitId,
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
            UnitId = unitId;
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
