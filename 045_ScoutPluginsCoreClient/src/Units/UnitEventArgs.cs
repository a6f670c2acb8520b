using System;

namespace Scout.Plugins.Core.Client.Units
{
    /// <summary>
    /// Carries the unit a list or map layer selected.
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
