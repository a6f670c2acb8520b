/*
 * Immutable colour stored as four bytes: alpha, red, green and blue, each 0 to 255.
 */
namespace Scout.Infrastructure
{
    public struct ScoutColor
    {
        readonly byte _alpha;
        readonly byte _red;
        readonly byte _green;
        readonly byte _blue;

        /// <summary>
        /// Channels are stored exactly as given, with no conversion between them.
        /// </summary>
        public ScoutColor( byte alpha, byte red, byte green, byte blue )
            : this()
        {
            _alpha = alpha;
            _red = red;
            _green = green;
            _blue = blue;
        }

        /// <summary>
        /// The three-component form sets alpha to 255, i.e. fully opaque.
        /// </summary>
        public ScoutColor( byte red, byte green, byte blue )
            : this( 255, red, green, blue )
        {
        }

        public byte Alpha
        {
            get { return _alpha; }
        }

        public byte Red
        {
            get { return _red; }
        }

        public byte Green
        {
            get { return _green; }
        }

        public byte Blue
        {
            get { return _blue; }
        }
    }
}
