/*
 * Mutable holder for a minimum and a maximum volume value, with no check between them.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoMinMaxVolume.Serialization.Standard
{
    internal class IxvozoMinMaxVolumeSliceBoundsInfo
    {
        public double MinVolume { get; set; }

        public double MaxVolume { get; set; }
    }
}
