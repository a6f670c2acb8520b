/*
 * Names the two layouts an engine-hours value can use, with Unknown as zero.
 */
namespace Scout.Plugins.SensorsReport.Reports.RsIndividual
{
    public enum RsEngineHoursFormat : byte
    {
        Unknown = 0,
        HoursMinutesSeconds = 1,
        DaysHoursMinutesSeconds = 2
    }
}
