/*
 * Holds driver arrays keyed by group id. The constructor stores the map reference as given, and
 * the private setter keeps that reference fixed afterwards.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Drivers
{
    public sealed class EmployeeDtoDictionary
    {
        public EmployeeDtoDictionary(IDictionary<int, DriverDto[]> employeeByGroup)
        {
            EmployeeByGroup = employeeByGroup;
        }

        public IDictionary<int, DriverDto[]> EmployeeByGroup { get; private set; }
    }
}
