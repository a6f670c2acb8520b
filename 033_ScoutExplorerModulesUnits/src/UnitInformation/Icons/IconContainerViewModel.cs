/*
 * Pairs one kind of unit icon with the icon view model shown for it, and turns that kind into a
 * localized label for display. Both properties are plain stores that raise no change
 * notifications, and the label is worked out again from IconType on every read.
 */
using Scout.Plugins.Core.Client.Settings.IconSettings;
using Scout.Plugins.Core.Client.Settings;
using Scout.Explorer.Modules.Units.Properties;
using Scout.Infrastructure.Client.Drawing;
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Modules.Units.UnitInformation.Icons
{
    public class IconContainerViewModel
    {
        private IconType _iconType;
        /// <summary>
        /// The type of icon.
        /// </summary>
        public IconType IconType
        {

            get { return _iconType; }
            set { _iconType = value; }
        }

        /// <summary>
        /// Read-only label taken from the resource strings according to IconType; having no backing
        /// field, it always matches the current IconType.
        /// </summary>
        public string TypeDescription
        {
            get
            {
                // Stays empty for any IconType value outside the four cases below, so an unlisted
                // kind yields a blank label instead of an exception.
                var resultString = string.Empty;

                switch (this.IconType)
                {
                    case Scout.Explorer.Modules.Units.UnitInformation.Icons.IconType.MovingIcon:
                        resultString = Resources.UnitIconSetManager_MovingIconLabel;
                        break;
                    case Scout.Explorer.Modules.Units.UnitInformation.Icons.IconType.MovingSelectedIcon:
                        resultString = Resources.UnitIconSetManager_MovingSelectedIconLabel;
                        break;
                    case Scout.Explorer.Modules.Units.UnitInformation.Icons.IconType.StoppedIcon:
                        resultString = Resources.UnitIconSetManager_StoppedIconLabel;
                        break;
                    case Scout.Explorer.Modules.Units.UnitInformation.Icons.IconType.StoppedSelectedIcon:
                        resultString = Resources.UnitIconSetManager_StoppedSelectedIconLabel;
                        break;
                }
                return resultString;
            }
        }

        /// <summary>
        /// Null until assigned.
        /// </summary>
        private IconViewModel _icon;
        /// <summary>
        /// The icon to be displayed in this container.
        /// </summary>
        public IconViewModel Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

    }
}
