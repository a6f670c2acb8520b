/*
 * Contract that turns slice data into bytes and back, with the slice timestamp given in both
 * directions.
 */
namespace Scout.Plugins.Core.Olap.DataSlicing
{
    public interface ISliceDataSerializer
    {
        byte[] SerializeSliceData(SliceTimestamp sliceTimestamp, ISliceData sliceData);
        ISliceData DeserializeSliceData(SliceTimestamp sliceTimestamp, byte[] data);
    }
}
