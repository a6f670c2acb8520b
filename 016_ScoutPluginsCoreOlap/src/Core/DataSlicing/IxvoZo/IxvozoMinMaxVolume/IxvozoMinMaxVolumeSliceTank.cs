/*
 * Pairs an optional minimum point with an optional maximum point for one tank; either may be null,
 * and the constructor stores them without comparing the two.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoMinMaxVolume
{
    public class IxvozoMinMaxVolumeSliceTank
    {
        public IxvozoMinMaxVolumeSliceTank(IxvozoMinMaxVolumeSlicePoint? minPoint, IxvozoMinMaxVolumeSlicePoint? maxPoint)
        {
            MinPoint = minPoint;
            MaxPoint = maxPoint;
        }

        public IxvozoMinMaxVolumeSlicePoint? MinPoint { get; private set; }

        public IxvozoMinMaxVolumeSlicePoint? MaxPoint { get; private set; }
    }
}
