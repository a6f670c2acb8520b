/*
 * Carries the accident time, which AccidentsSensor prefers for display when present.
 */
using System;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Accidents
{
    public struct AccidentInfo
    {
        public DateTime AccidentDateUtc { get; set; }
    }
}
