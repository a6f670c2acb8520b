/*
 * Static helpers for the licensing screens: one joins extension names for display, one picks the
 * license label shown in the table, and one decides whether a license type fits a device type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Scout.CoreLicenses.Infrastructure;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.CoreDevices;

namespace Scout.Plugins.Core.Client.Manager.Licensing
{
    public class LicensesHelper
    {
        #region Public Methods

        public static string CreateExtensionsString(IReadOnlyList<string> extensions)
        {
            // An empty list gives an empty string. A null list throws when Count is read.
            if (extensions.Count == 0)
            {
                return string.Empty;
            }
            const string format = "{0}, ";
            var sb = new StringBuilder();
            // All items except the last get a trailing ", ", and the last is appended bare. For
            // example, ["a","b","c"] gives "a, " then "b, " then "c", which makes "a, b, c".
            for (var i = 0; i < extensions.Count - 1; i++)
            {
                sb.AppendFormat(format, extensions[i]);
            }
            sb.Append(extensions[extensions.Count - 1]);
            return sb.ToString();
        }

        public static string CreateViewLicenseText(bool isBasic, bool isUniversal)
        {
            string licenseText;
            // isUniversal only matters for basic licenses. Any other license is labeled as a
            // terminal license.
            if (isBasic)
            {
                licenseText = isUniversal
                    ? Resources.LicenseTable_Universal
                    : Resources.LicenseTable_NotUniversal;
            }
            else
            {
                licenseText = Resources.LicenseTable_TerminalLicense;
            }
            return licenseText;
        }

        public static bool IsLicenseAssignableForDevice(bool isUniversal, Guid deviceType, Guid licenseType)
        {
            // An unset device type is never assignable.
            if (deviceType == Guid.Empty)
            {
                return false;
            }

            // This rebuilds the set of standard device ids on every call.
            var hard = new HashSet<Guid>(ScoutDevices.GetStandardDevices());

            var isHardDevice = hard.Contains(deviceType);

            if (licenseType == CoreLicenseTypeId.BasicLicense)
            {
                // A universal basic license fits only non-standard devices, and a non-universal
                // one fits only standard devices.
                return isUniversal ? !isHardDevice : isHardDevice;
            }

            // A terminals license fits only non-standard devices. Any other license type returns
            // false.
            return licenseType == CoreLicenseTypeId.TerminalsLicense && !isHardDevice;
        }

        #endregion
    }
}
