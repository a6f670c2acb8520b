/*
 * Contract that adds two optional time spans.
 */
using System;

namespace Scout.Plugins.Core.Olap.Tools
{
    public interface IOlapPeriodCalculator
    {
        TimeSpan? Sum(TimeSpan? firstPeriod, TimeSpan? secondPeriod);
    }
}
