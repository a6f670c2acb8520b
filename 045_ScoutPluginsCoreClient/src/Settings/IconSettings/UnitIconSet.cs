/*
 * Icon set ready for drawing: an id, a display name, a scale, whether it is built in, and an image
 * for each of the moving, moving selected, stopped and stopped selected states.
 */
using System;
using Scout.Infrastructure.Client.Drawing;

namespace Scout.Plugins.Core.Client.Settings.IconSettings
{
    public class UnitIconSet
    {
        #region Properties

        public Guid Id { get; set; }
        public String Name { get; set; }
        public int Scale { get; set; }
        public Boolean IsDefault { get; set; }
        /// <summary>
        /// UnitIconSetHelper gives its first built-in set this id.
        /// </summary>
        public static readonly Guid DefaultIconSetId = new Guid("58ABE337-CBBF-483E-A518-FFCD75D23ED7");

        public ImageInfo MovingIcon { get; set; }
        public ImageInfo MovingSelectedIcon { get; set; }
        public ImageInfo StoppedIcon { get; set; }
        public ImageInfo StoppedSelectedIcon { get; set; }

        #endregion

        /// <summary>
        /// Copies field by field; the ImageInfo objects are shared with the original, not
        /// duplicated.
        /// </summary>
        public UnitIconSet Clone()
        {
            return new UnitIconSet
            {
                Id = Id, 
                Name = Name, 
                Scale = Scale,
                IsDefault = IsDefault, 
                MovingIcon = MovingIcon, 
                MovingSelectedIcon = MovingSelectedIcon, 
                StoppedIcon = StoppedIcon, 
                StoppedSelectedIcon = StoppedSelectedIcon
            };
        }
    }
}
