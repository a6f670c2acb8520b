/*
 * Immutable chart sample pairing a timestamp with a value. It can be created only through the
 * constructor, and its text form is the timestamp followed by the value.
 */
using System;
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Charts
{
    [DataContract]
    public struct ChartPoint
    {
        [DataMember(EmitDefaultValue = false)]
        public DateTime Timestamp { get; private set; }

        [DataMember(EmitDefaultValue = false)]
        public double Value { get; private set; }

        public ChartPoint(DateTime timestamp, double value)
            : this()
        {
            Timestamp = timestamp;
            Value = value;
        }

        public override string ToString()
        {
            // Both parts are formatted with the current culture, so the output differs between
            // locales.
            return string.Format("{0} {1}", Timestamp, Value);
        }
    }
}
