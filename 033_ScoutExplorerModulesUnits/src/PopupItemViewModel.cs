using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Explorer.Modules.Units
{
    /// <summary>
    /// Model for PopupItemView
    /// </summary>
    public class PopupItemViewModel : ViewModelBase
    {
        public PopupItemViewModel(UnitViewModel unit)
        {
            Unit = unit;
        }

        /// <summary>
        /// Gets current image of Unit
        /// </summary>
        public ImageSource CurrentImage
        {
            // A new bitmap is built on every read; it throws if Unit has no CurrentIcon.
            get { return Unit == null ? null : new BitmapImage(Unit.CurrentIcon.Uri); }
        }

        /// <summary>
        /// Unit Name plus Callsign 
        /// </summary>
        public string Name
        {
            get { return Unit == null ? null : Unit.CompositeName; }
        }

        /// <summary>
        /// Speed of Unit
        /// </summary>
        public int Speed
        {
            // A missing speed shows as 0; values round to the nearest integer, e.g. 12.5 gives 12
            // under banker's rounding.
            get { return Unit == null ? 0 : (int)Math.Round(Unit.Speed ?? 0); }
        }

        /// <summary>
        /// Selected Unit
        /// </summary>
        public UnitViewModel Unit { get; private set; }
    }
}
