/*
 * Event data carrying one flag, IsUp, that tells up from down.
 */
using System;

namespace Scout.Explorer.Modules.Units.Sensors.Analog.Calibration
{
    public class UpDownEventArgs : EventArgs
    {
        public bool IsUp;
        public UpDownEventArgs()
        {

        }

    }

}
