/*
 * Holds one message's addressees as four lists of integer ids, which the scenario reader fills in
 * the order groups, employees, accounts, virtual indexes.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Notifications.Api.v0.Scenarios {
    public class NotificationScenarioAddresseeSetDto {
        public readonly IReadOnlyList<int> AddresseeGroupIds;
        public readonly IReadOnlyList<int> EmployeeIds;
        public readonly IReadOnlyList<int> AccountIds;
        public readonly IReadOnlyList<int> VirtualAddresseeIndexes;

        /// <summary>
        /// Stores the lists it is given by reference, with no copy and no null check, so a null
        /// argument stays null on the field.
        /// </summary>
        public NotificationScenarioAddresseeSetDto(
            IReadOnlyList<int> addresseeGroupIds,
            IReadOnlyList<int> employeeIds,
            IReadOnlyList<int> accountIds,
            IReadOnlyList<int> virtualAddresseeIndexes) {
            AddresseeGroupIds = addresseeGroupIds;
            EmployeeIds = employeeIds;
            AccountIds = accountIds;
            VirtualAddresseeIndexes = virtualAddresseeIndexes;
        }
    }
}
