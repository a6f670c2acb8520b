/*
 * Immutable ARGB colour stored as four bytes behind read-only properties marked for data contract
 * serialization. With EmitDefaultValue false, a channel equal to 0 is left out of data contract
 * output. Binary chart serialization writes the channels in alpha, red, green, blue order.
 */
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Charts
{
    [DataContract]
    public struct ChartColorInfo
    {
        private readonly byte _alpha;
        private readonly byte _red;
        private readonly byte _green;
        private readonly byte _blue;

        [DataMember(EmitDefaultValue = false)]
        public byte Alpha
        {
            get { return _alpha; }
        }

        [DataMember(EmitDefaultValue = false)]
        public byte Red
        {
            get { return _red; }
        }

        [DataMember(EmitDefaultValue = false)]
        public byte Green
        {
            get { return _green; }
        }

        [DataMember(EmitDefaultValue = false)]
        public byte Blue
        {
            get { return _blue; }
        }

        public ChartColorInfo(byte alpha, byte red, byte green, byte blue)
        {
            _alpha = alpha;
            _red = red;
            _green = green;
            _blue = blue;
        }

        /// <summary>
        /// Gives a fully opaque colour: (255, 0, 0) yields alpha 255, red 255, green 0 and blue 0.
        /// </summary>
        public ChartColorInfo(byte red, byte green, byte blue)
            : this(255, red, green, blue)
        {
        }
    }
}
