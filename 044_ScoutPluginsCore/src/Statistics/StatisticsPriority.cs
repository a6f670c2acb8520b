/*
 * Ranks statistics tasks Low, Normal and High as 1 to 3, with Unknown 0.
 */
namespace Scout.Plugins.Core.Statistics
{
    public enum StatisticsPriority : byte
    {
        Unknown = 0,
        Low = 1,
        Normal = 2,
        High = 3
    }
}
