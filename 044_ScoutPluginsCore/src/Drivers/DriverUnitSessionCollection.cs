/*
 * Wraps an array of driver-unit sessions that is assigned once, through the constructor.
 */
namespace Scout.Plugins.Core.Drivers
{
    public class DriverUnitSessionCollection
    {
        public DriverUnitSessionCollection(DriverUnitSession[] sessions)
        {
            Sessions = sessions;
        }

        public DriverUnitSession[] Sessions { get; private set; }
    }
}
