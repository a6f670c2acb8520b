/*
 * Wraps a fixed driver class value and maps it to a display name taken from the resource strings.
 */
using System;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Drivers;
using Scout.Plugins.Core.Properties;

namespace Scout.Plugins.Core.Client.Drivers
{
    public class DriverClassViewModel : ViewModelBase
    {
        private readonly DriverClass _class;

        public DriverClassViewModel(DriverClass @class)
        {
            this._class = @class;
        }

        public DriverClass Class
        {
            get { return this._class; }
        }

        public string Name
        {
            get
            {
                // Each of the four known classes maps to its own resource entry; any other numeric
                // value of the enum makes the getter throw ArgumentOutOfRangeException, so
                // bindings must only receive defined values.
                switch(this._class)
                {
                    case DriverClass.Undefined:
                        return Resources.DriverClass_Undefined;
                    case DriverClass.First:
                        return Resources.DriverClass_First;
                    case DriverClass.Second:
                        return Resources.DriverClass_Second;
                    case DriverClass.Third:
                        return Resources.DriverClass_Third;
                    default:
                        throw new ArgumentOutOfRangeException("driverClass");
                }
            }
        }
    }
}
