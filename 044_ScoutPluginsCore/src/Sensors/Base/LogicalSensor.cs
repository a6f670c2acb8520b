/*
 * Abstract sensor base marked ILogicalSensor, without DeviceSensor's channel lookup or settings
 * keys.
 */
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.Sensors.Base {
  public abstract class LogicalSensor<T> : Sensor<T>, ILogicalSensor where T : struct {
    protected LogicalSensor() { }
  }
}
