/*
 * Wraps one DriverLicenseFilter value as an option in an employee filter list. Text turns the
 * value into a localized label for display.
 */
using Scout.Plugins.Core.Drivers;
using Scout.Plugins.Core.Client.Manager.Properties;

namespace Scout.Plugins.Core.Client.Manager.Licensing
{
    public class EmployeeLicenseFilterOptionViewModel
    {
        #region Public Properties

        /// <summary>
        /// This is set only by the constructor, so an option's filter value stays fixed for its
        /// lifetime.
        /// </summary>
        public DriverLicenseFilter EmployeeFilterType { get; private set; }

        public string Text
        {
            get
            {
                switch (EmployeeFilterType)
                {
                    case DriverLicenseFilter.Licensed:
                        return Resources.EmployeeLicenseFilterOption_Text_EmployeesWithLicenses;
                    case DriverLicenseFilter.NotLicensed:
                        return Resources.EmployeeLicenseFilterOption_Text_EmployeesWithoutLicenses;
                    case DriverLicenseFilter.All:
                        return Resources.EmployeeLicenseFilterOption_Text_ShowAllEmployees;
                    // Any value outside Licensed, NotLicensed and All gives an empty label rather
                    // than an exception.
                    default:
                        return "";
                }
            }
        }

        #endregion

        #region Constructor

        public EmployeeLicenseFilterOptionViewModel(DriverLicenseFilter employeeFilterType)
        {
            EmployeeFilterType = employeeFilterType;
        }

        #endregion
    }
}
