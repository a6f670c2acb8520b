/*
 * Abstract base for the per-sensor editor view models; it adds only a protected constructor.
 */
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Modules.Units.Sensors.Logical
{
    public abstract class LogicalSensorViewModel : ViewModelBase
    {
        #region .ctor

        protected LogicalSensorViewModel()
        {
        }

        #endregion
    }
}
