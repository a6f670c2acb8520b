namespace Scout.Plugins.Core.Statistics
{
    /// <summary>
    /// A statistics result; its serializer is picked by the statistics type id, not by this type.
    /// </summary>
    public interface IStatistics
    {
    }
}
