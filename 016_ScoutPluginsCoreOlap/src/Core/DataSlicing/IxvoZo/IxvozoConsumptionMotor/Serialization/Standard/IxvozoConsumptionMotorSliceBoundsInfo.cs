/*
 * Smallest and largest step between consecutive points, in milliseconds and litres, stored ahead
 * of adaptive-encoded points.
 */
using Scout.Plugins.Core.Olap.DataSlicing;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumptionMotor.Serialization.Standard
{
  internal class IxvozoConsumptionMotorSliceBoundsInfo
  {
    public long TimestampMinChangeMs { get; set; }

    public long TimestampMaxChangeMs { get; set; }

    public double TotalFuelMaxChangeL { get; set; }

    public double TotalFuelMinChangeL { get; set; }
  }
}
