using System;

namespace Scout.Plugins.Core.Client.Units
{
    /// <summary>
    /// The unit chosen on the map's units layer or in its group list; may be null when the
    /// click hit no unit.
    /// </summary>
    public class UnitEventArgs : EventArgs
    {
        public UnitEventArgs(UnitViewModel unit)
        {
            Unit = unit;
        }

        public UnitViewModel Unit { get; private set; }
    }
}
