/*
 * Holds a virtual addressee as a name, email and phone number; the scenario reader reads these
 * three strings in exactly this order.
 */
namespace Scout.Plugins.Core.Notifications.Api.v0.Scenarios {
    public class NotificationScenarioVirtualAddresseeDto {
        public readonly string Name;
        public readonly string Email;
        public readonly string PhoneNumber;

        public NotificationScenarioVirtualAddresseeDto(string name, string email, string phoneNumber) {
            Name = name;
            Email = email;
            PhoneNumber = phoneNumber;
        }
    }
}
