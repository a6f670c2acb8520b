/*
 * Report priorities from Low to UserProcess, byte-backed; Unknown is zero.
 */
namespace Scout.Plugins.Core.Reports
{
    public enum ReportPriority : byte
    {
        Unknown = 0,
        Low,
        Normal,
        High,
        UserProcess
    }
}
