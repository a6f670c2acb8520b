/*
 * Period settings for a schedule that can produce their own copy through Clone.
 */
namespace Scout.Plugins.Core.Reports.Scheduling
{
    public interface ISchedulingPeriodSettings
    {
        ISchedulingPeriodSettings Clone();
    }
}
