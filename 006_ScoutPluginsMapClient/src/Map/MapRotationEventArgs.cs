/*
 * Carries a requested map rotation in degrees, plus an optional callback, to handlers of rotation
 * requests.
 */
using System;

namespace Scout.Plugins.Map.Client.Map
{
    public class MapRotationEventArgs : EventArgs
    {
        public double RotationDegrees { get; set; }
        public Action Callback { get; set; }
        public MapRotationEventArgs(double rotationDegrees, Action callback = null)
        {
            RotationDegrees = rotationDegrees;
            Callback = callback;
        }
    }
}
