/*
 * Holds one slice's minimum and maximum volume points for each tank, keyed by a ushort tank id; a
 * null map becomes an empty dictionary, so Tanks is never null.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoMinMaxVolume
{
    public class IxvozoMinMaxVolumeSlice : Olap.DataSlicing.ISliceData
    {
        public IxvozoMinMaxVolumeSlice(IReadOnlyDictionary<ushort, IxvozoMinMaxVolumeSliceTank> tanks)
        {
            Tanks = tanks ?? new Dictionary<ushort, IxvozoMinMaxVolumeSliceTank>();
        }

        public IReadOnlyDictionary<ushort, IxvozoMinMaxVolumeSliceTank> Tanks { get; private set; }
    }
}
