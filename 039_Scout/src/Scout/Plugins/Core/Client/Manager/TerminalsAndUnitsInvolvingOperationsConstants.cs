/*
 * Two shared warning thresholds: a count of 100 and a ratio of 0.5.
 */
namespace Scout.Plugins.Core.Client.Manager
{
    public static class TerminalsAndUnitsInvolvingOperationsConstants
    {
        public const int NumberToWarn = 100;

        public const double RatioToWarn = 0.5;
    }
}
