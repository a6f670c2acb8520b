/*
 * Pairs the balloon's bordered text body with the width of its tail.
 */
using System.Windows;
using System.Windows.Media;

namespace Scout.Plugins.Map.Client.Drawing
{
    public struct BalloonInfo
    {
        public BorderedTextInfo BalloonBody;
        public double BalloonTailWidth;
    }
}
