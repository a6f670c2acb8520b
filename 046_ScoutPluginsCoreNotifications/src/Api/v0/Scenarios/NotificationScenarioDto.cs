/*
 * Pairs a scenario's list of messages with its list of virtual addressees, as filled by
 * NotificationScenarioReader.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Notifications.Api.v0.Scenarios {
    public class NotificationScenarioDto {
        public readonly IReadOnlyList<NotificationScenarioMessageDto> Messages;
        public readonly IReadOnlyList<NotificationScenarioVirtualAddresseeDto> VirtualAdressees;

        /// <summary>
        /// Either list may be null, since the reader reads each one with ReadNullableCollection.
        /// </summary>
        public NotificationScenarioDto(
            IReadOnlyList<NotificationScenarioMessageDto> messages,
            IReadOnlyList<NotificationScenarioVirtualAddresseeDto> virtualAddressees) {
            Messages = messages;
            VirtualAdressees = virtualAddressees;
        }
    }
}
