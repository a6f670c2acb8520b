/*
 * Holds one slice's point data for each tank, keyed by a ushort tank id; a null map becomes an
 * empty dictionary.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoPoints
{
    public class IxvozoPointSlice : Olap.DataSlicing.ISliceData
    {
        public IxvozoPointSlice(IReadOnlyDictionary<ushort, IxvozoPointSliceTank> tanks)
        {
            Tanks = tanks ?? new Dictionary<ushort, IxvozoPointSliceTank>();
        }

        public IReadOnlyDictionary<ushort, IxvozoPointSliceTank> Tanks { get; private set; }
    }
}
