/*
 * Declares the public class TrackMotorPeriodStatisticsSliceWriter, which has no members.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorPeriodStatistics.Serialization.Obsolete
{
    public class TrackMotorPeriodStatisticsSliceWriter
    {
    }
}
