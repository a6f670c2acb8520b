/*
 * Declares the public class TrackMotorPeriodStatisticsSliceReader, which has no members.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorPeriodStatistics.Serialization.Obsolete
{
    public class TrackMotorPeriodStatisticsSliceReader
    {
    }
}
