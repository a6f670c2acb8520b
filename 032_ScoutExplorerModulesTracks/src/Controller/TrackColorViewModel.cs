/*
 * Holds one speed-limit band of a track coloring: a speed limit, a fill color and a border color
 * derived from that fill. BorderColor has a private setter and is assigned only inside the Color
 * setter. So it changes whenever Color is set and cannot drift from it.
 */
using System.Windows.Media;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Tracks;

namespace Scout.Explorer.Modules.Tracks.Controller
{
    public class TrackColorViewModel : ViewModelBase
    {
        private int _speedLimit;

        public int SpeedLimit
        {
            get
            {
                return _speedLimit;
            }
            set 
            {
                _speedLimit = value;
                // Raises the notification even when the new value equals the old one.
                RaisePropertyChanged("SpeedLimit");
            }
        }

        private Color _color;

        public Color Color
        {
            get { return _color; }
            set
            {
                _color = value;
                // The border is recomputed before Color's own notification, so listeners get
                // BorderColor's change first and see both values already updated.
                BorderColor = TrackDrawOptions.GetBorderColor(_color);
                RaisePropertyChanged("Color");
            }
        }

        private Color _borderColor;
        public Color BorderColor
        {
            get { return _borderColor; }
            private set
            {
                _borderColor = value;
                RaisePropertyChanged("BorderColor");
            }
        }
        
        public TrackColorViewModel(int speedLimit, Color color)
        {
            // Assigning through the setters, not the fields, means the border color is computed at
            // construction.
            SpeedLimit = speedLimit;
            Color = color;
        }


        
    }
}
