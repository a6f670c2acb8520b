/*
 * Holds the seven fuel-consumption periods kept for one tank. Any of them may be null: both
 * writers mark a null period with a false flag, and both readers return null for it. The
 * serializers write and read the periods in one fixed order: Movement, MovementWorkload,
 * MovementTral, Parking, ParkingWorkload, ParkingIdle, Break. Any change to the properties must be
 * made in every reader and writer together.
 */
using System.Reflection.Emit;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumptionMotor
{
  public class IxvozoConsumptionMotorSliceTank
  {
    public IxvozoConsumptionMotorSlicePeriod Movement
    { get; private set; }

    public IxvozoConsumptionMotorSlicePeriod MovementWorkload
    { get; private set; }

    public IxvozoConsumptionMotorSlicePeriod MovementTral
    { get; private set; }

    public IxvozoConsumptionMotorSlicePeriod Parking
    { get; private set; }

    public IxvozoConsumptionMotorSlicePeriod ParkingWorkload
    { get; private set; }

    public IxvozoConsumptionMotorSlicePeriod ParkingIdle
    { get; private set; }

    public IxvozoConsumptionMotorSlicePeriod Break
    { get; private set; }

    /// <summary>
    /// Arguments are stored exactly as given, with no null checks. The private setters mean the
    /// periods cannot be replaced from outside once the tank is built.
    /// </summary>
    public IxvozoConsumptionMotorSliceTank(IxvozoConsumptionMotorSlicePeriod movement,
      IxvozoConsumptionMotorSlicePeriod movementWorkload,
      IxvozoConsumptionMotorSlicePeriod movementTral,
      IxvozoConsumptionMotorSlicePeriod parking,
      IxvozoConsumptionMotorSlicePeriod parkingWorkload,
      IxvozoConsumptionMotorSlicePeriod parkingIdle,
      IxvozoConsumptionMotorSlicePeriod @break)
    {
      Movement = movement;
      MovementWorkload = movementWorkload;
      MovementTral = movementTral;
      Parking = parking;
      ParkingWorkload = parkingWorkload;
      ParkingIdle = parkingIdle;
      Break = @break;
    }
  }
}
