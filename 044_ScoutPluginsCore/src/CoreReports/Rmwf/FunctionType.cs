/*
 * Byte codes for seven aggregate functions, fixed explicitly from Max = 0 through Diff = 6.
 */
namespace Scout.Plugins.Core.CoreReports.Rmwf
{
    public enum FunctionType : byte
    {
        Max    =  0x00,
        Min    =  0x01,
        Avg    =  0x02,
        Median =  0x03,
        Start  =  0x04,
        End    =  0x05,
        Diff   =  0x06,
    }
}
