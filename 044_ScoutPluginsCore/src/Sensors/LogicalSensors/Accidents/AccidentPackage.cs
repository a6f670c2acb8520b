/*
 * Groups an accident's number, two timestamps and two optional sections. AccidentsReader and
 * AccidentsWriter map it to and from the version 2 stream layout.
 */
using System;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Accidents
{
    public struct AccidentPackage
    {
        public AccidentInfo? AccidentInfo { get; set; }
        public AccidentData? AccidentData { get; set; }

        public uint AccidentNumber { get; set; }
        public DateTime TimestampUtc { get; set; }
        public DateTime ReceiveTimeUtc { get; set; }
    }
}
