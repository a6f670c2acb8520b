/*
 * Holds one accident record: its number, UTC timestamp and receive time, plus optional info and
 * optional acceleration data.
 */
using System;
using Scout.Plugins.Core.Accidents;

namespace Scout.Plugins.Core.Accidents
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
