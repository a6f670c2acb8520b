/*
 * Holds a named group of geozones and the display settings the group shares: a color, a zoom
 * threshold and two three-state flags. The color is stored as a packed ARGB integer and exposed as
 * a WPF color by converting through System.Drawing. The visibility and address-search flags are
 * stored as shorts and exposed as nullable booleans.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;

namespace Scout.Plugins.Core.Client.Manager.Geofences.MapZones
{
    [System.Serializable]
    public class GeoZoneGroup : ICloneable
    {
        public GeoZoneGroup()
        {
            // The list starts empty, so GeoZones is non-null on a newly built group, though its
            // setter can still replace it.
            this.GeoZones = new List<GeoZone>();
            this.ArgbColor = System.Drawing.Color.LightGreen.ToArgb();
            this.IsVisible = true;
            // Both flags go through the nullable setters, so Visible and AddressSearch both start
            // at 1.
            this.IsAddressSearch = true;
        }


        #region Свойства

        /// <summary>
        /// Local database id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Id on server
        /// </summary>
        public int IdOnServer { get; set; }

        /// <summary>
        /// Group name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Group display when zoom level bigger that this value
        /// </summary>
        public int ZoomLevel { get; set; }

        /// <summary>
        /// Geozone list
        /// </summary>
        public IList<GeoZone> GeoZones { get; set; }

        /// <summary>
        /// Zone Color as Integer
        /// </summary>
        public int ArgbColor { get; set; }

        /// <summary>
        /// Zone Color as WPF Color
        /// </summary>
        public System.Windows.Media.Color Color
        {
            get
            {
                // ArgbColor unpacks into alpha, red, green and blue bytes. When the result equals
                // System.Drawing.Color.Transparent, the getter returns LightGreen instead.
                System.Drawing.Color argbColor = System.Drawing.Color.FromArgb(ArgbColor);
                if (argbColor == System.Drawing.Color.Transparent)
                {
                    argbColor = System.Drawing.Color.LightGreen;
                }

                return System.Windows.Media.Color.FromArgb(argbColor.A, argbColor.R, argbColor.G, argbColor.B);
            }
            set
            {
                // Channels are copied one by one, so a WPF color of A=255, R=0, G=128, B=0 is
                // stored as the same ARGB integer that System.Drawing produces for those bytes.
                var col = System.Drawing.Color.FromArgb(value.A, value.R, value.G, value.B);
                ArgbColor = col.ToArgb();
            }
        }

        /// <summary>
        /// Zone visibility
        /// </summary>
        public short Visible { get; set; }

        public bool? IsVisible
        {
            get
            {
                // Visible encodes three states: 1 reads as true, 2 reads as null, and any other
                // value, including the default 0, reads as false.
                switch (Visible)
                {
                    case 1:
                        return true;
                    case 2:
                        return null;
                    default:
                        return false;
                }
            }
            set
            {
                // Writing null stores 2 and writing false stores 0, so a round trip through
                // IsVisible keeps all three states.
                if (value != null)
                {
                    Visible = value == true ? (short)1 : (short)0;
                }
                else
                {
                    Visible = 2;
                }
            }
        }

        /// <summary>
        /// Adress search
        /// </summary>
        public short AddressSearch { get; set; }

        public bool? IsAddressSearch
        {
            get
            {
                // AddressSearch uses the same encoding as Visible: 1 is true, 2 is null, and
                // anything else is false.
                switch (AddressSearch)
                {
                    case 1:
                        return true;
                    case 2:
                        return null;
                    default:
                        return false;
                }
            }
            set
            {
                if (value != null)
                {
                    AddressSearch = value == true ? (short)1 : (short)0;
                }
                else
                {
                    AddressSearch = 2;
                }
            }
        }

        #endregion

        #region Методы

        public object Clone()
        {
            // The copy is shallow, so the clone and the original share one GeoZones list, and
            // adding or removing zones through either changes both.
            return this.MemberwiseClone();
        }

        #endregion
    }
}
