namespace Scout.Plugins.Core.Client.Manager.Statistics.Specifications
{
    /// <summary>
    /// A filter over statistics unit records.
    /// </summary>
    public interface IStatisticsUnitInfoSpecification : ISpecification<StatisticsUnitInfo>
    {
    }
}
