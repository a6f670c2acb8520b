/*
 * Converts DriverClass values to their localized resource strings and back. The string-to-value
 * direction tests the input against each resource string in a fixed order, Undefined first, and
 * returns the first match. The two methods undo each other only while the four resource strings
 * all differ.
 */
using System;

namespace Scout.Plugins.Core.Drivers
{
    public class DriverClassTypeConverter
    {
        public static string ServiceStartModeToString(DriverClass driverClass)
        {
            switch (driverClass)
            {
                case DriverClass.Undefined:
                    return Properties.Resources.DriverClass_Undefined;
                case DriverClass.First:
                    return Properties.Resources.DriverClass_First;
                case DriverClass.Second:
                    return Properties.Resources.DriverClass_Second;
                case DriverClass.Third:
                    return Properties.Resources.DriverClass_Third;
                default:
                    // A value outside the four named members, such as an integer cast to
                    // DriverClass, ends here.
                    throw new ArgumentOutOfRangeException("driverClass");
            }
        }

        public static DriverClass StringToServiceStartMode(string driverClass)
        {
            if (driverClass == Properties.Resources.DriverClass_Undefined)
            {
                return DriverClass.Undefined;
            }

            if (driverClass == Properties.Resources.DriverClass_First)
            {
                return DriverClass.First;
            }

            if (driverClass == Properties.Resources.DriverClass_Second)
            {
                return DriverClass.Second;
            }

            if (driverClass == Properties.Resources.DriverClass_Third)
            {
                return DriverClass.Third;
            }

            // String equality is exact and case-sensitive, so null or any text not equal to one of
            // the four resource strings ends in this exception.
            throw new ArgumentOutOfRangeException("driverClass");
        }
    }
}
