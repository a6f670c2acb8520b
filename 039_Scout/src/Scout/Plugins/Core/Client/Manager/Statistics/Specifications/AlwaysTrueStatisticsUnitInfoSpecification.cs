/*
 * Binds the always-true base specification, unchanged, to statistics unit records so it fits
 * wherever IStatisticsUnitInfoSpecification is expected.
 */
using System.Runtime.CompilerServices;

namespace Scout.Plugins.Core.Client.Manager.Statistics.Specifications
{
    public class AlwaysTrueStatisticsUnitInfoSpecification : AlwaysTrueSpecification<StatisticsUnitInfo>,
        IStatisticsUnitInfoSpecification
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AlwaysTrueStatisticsUnitInfoSpecification() : base()
        {
        }
    }
}
