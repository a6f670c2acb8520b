/*
 * Abstract base for specifications on statistics unit records: a subclass supplies a function that
 * picks one string from a record and the satisfying values, both forwarded unchanged to the
 * value-specification base.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Scout.Plugins.Core.Client.Manager.Statistics.Specifications
{
    public abstract class StatisticsUnitInfoSpecification : ValueSpecification<StatisticsUnitInfo>,
        IStatisticsUnitInfoSpecification
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected StatisticsUnitInfoSpecification(Func<StatisticsUnitInfo, string> getValue,
            IEnumerable<string> satisfyingValues) : base(getValue, satisfyingValues)
        {
        }
    }
}
