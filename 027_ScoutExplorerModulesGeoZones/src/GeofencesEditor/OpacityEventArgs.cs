using System;

namespace Scout.Explorer.Modules.GeoZones.GeofencesEditor
{
    /// <summary>
    /// The new zone opacity, on the editor's 0-100 scale.
    /// </summary>
    public class OpacityEventArgs : EventArgs
    {
        public OpacityEventArgs(double opacity)
        {
            Opacity = opacity;
        }

        public double Opacity { get; }
    }
}
