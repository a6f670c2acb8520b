/*
 * Describes a statistics request: the period, the target object identity, an optional licensing
 * identity, the requested definitions, a priority and an optional timezone id.
 */
using Scout.Infrastructure;
using Scout.Plugins.Core.DomainObjects;

namespace Scout.Plugins.Core.Statistics
{
    public class StatisticsRequest
    {
        /// <summary>
        /// This shorter constructor defaults priority to High. Neither constructor sets the
        /// licensing object or the timezone id.
        /// </summary>
        public StatisticsRequest(
            DateTimeRange period, DomainObjectIdentity domainObject, StatisticsDefinition[] statistics)
            : this(period, domainObject, statistics, StatisticsPriority.High)
        {
        }

        public StatisticsRequest(DateTimeRange period, DomainObjectIdentity domainObject,
            StatisticsDefinition[] statistics, StatisticsPriority priority)
        {
            Period = period;
            StatisticsObject = domainObject;
            Statistics = statistics;
            Priority = priority;
        }

        /// <summary>
        /// The parameterless form lets the reader fill every property through an object
        /// initializer.
        /// </summary>
        public StatisticsRequest()
        {
        }

        public DateTimeRange Period { get; set; }

        public DomainObjectIdentity StatisticsObject { get; set; }

        public DomainObjectIdentity? StatisticsLicensingObject { get; set; }

        public StatisticsDefinition[] Statistics { get; set; }

        public StatisticsPriority Priority { get; set; }

        public string CustomTimezoneOlsonId { get; set; }
    }
}
