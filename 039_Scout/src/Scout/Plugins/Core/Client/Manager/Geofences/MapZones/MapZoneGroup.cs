/*
 * Describes one named group of map zones, with an id, a color and two nullable flags, in a form
 * XmlSerializer can store. The color is kept as a packed ARGB int for serialization, with a WPF
 * Color property over it that is excluded from XML. Every constructor chains to the parameterless
 * one, which creates the zone collection and subscribes to its ZoneAdded event, so each zone added
 * afterwards gets this group's Name.
 */
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Xml.Serialization;

namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    public class MapZoneGroup
    {
        public string Name;

        private int idGroup;

        private int argbColor;

        private bool? isVisible;

        private bool? isAddressSearch;

        public MapZoneCollection Zones;

        public int IdGroup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.idGroup;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.idGroup = value;
            }
        }

        /// <summary>
        /// Holds alpha in the high byte, then red, green and blue, as System.Drawing's ToArgb does.
        /// For example, opaque LightGreen (255, 144, 238, 144) is stored as 0xFF90EE90, which reads
        /// as the int -7278960.
        /// </summary>
        public int ArgbColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.argbColor;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.argbColor = value;
            }
        }

        [XmlIgnore]
        public Color Color
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                System.Drawing.Color color = System.Drawing.Color.FromArgb(this.ArgbColor);
                if (color == System.Drawing.Color.Transparent)
                {
                    color = System.Drawing.Color.LightGreen;
                }
                // Channels are copied one by one from the System.Drawing color into a
                // System.Windows.Media Color, so alpha round-trips along with RGB.
                return Color.FromArgb(color.A, color.R, color.G, color.B);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                System.Drawing.Color color = System.Drawing.Color.FromArgb(value.A, value.R, value.G, value.B);
                this.ArgbColor = color.ToArgb();
            }
        }

        public bool? IsVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isVisible;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isVisible = value;
            }
        }

        public bool? IsAddressSearch
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isAddressSearch;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isAddressSearch = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MapZoneGroup()
        {
            this.Name = "";
            this.Zones = new MapZoneCollection();
            // The handler is tied to this first collection instance; assigning a different
            // collection to Zones later leaves the handler on the old one.
            this.Zones.ZoneAdded += new MapZoneEventHandler(this.Zones_ZoneAdded);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MapZoneGroup(string name) : this()
        {
            this.Name = name;
            this.Color = Colors.LightGreen;
            // This constructor defaults both flags to true, while the parameterless one leaves
            // them null.
            this.IsVisible = true;
            this.IsAddressSearch = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MapZoneGroup(string name, Color color, bool? visible, bool? adressSearch) : this()
        {
            this.Name = name;
            this.Color = color;
            this.IsVisible = visible;
            this.IsAddressSearch = adressSearch;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MapZoneGroup(string name, int id, Color color, bool? visible, bool? adressSearch) : this()
        {
            this.Name = name;
            this.IdGroup = id;
            this.Color = color;
            this.IsVisible = visible;
            this.IsAddressSearch = adressSearch;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Zones_ZoneAdded(object sender, MapZoneEventArgs e)
        {
            // GroupName is copied when the zone is added, so renaming the group later does not
            // update zones already added.
            e.Zone.GroupName = this.Name;
        }
    }
}
