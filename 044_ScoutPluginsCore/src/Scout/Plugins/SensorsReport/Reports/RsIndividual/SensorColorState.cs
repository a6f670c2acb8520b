/*
 * Holds a sensor's shown state as Unknown, Off or On, implicitly 0 to 2.
 */
namespace Scout.Plugins.SensorsReport.Reports.RsIndividual
{
    public enum SensorColorState
    {
        Unknown,
        Off,
        On,
    }
}
