namespace Scout.Plugins.Core.Olap.DataSlicing
{
    /// <summary>
    /// Marks the data of one slice; the slice serializers and validators take it and cast to
    /// their own slice type.
    /// </summary>
    public interface ISliceData
    {
    }
}
