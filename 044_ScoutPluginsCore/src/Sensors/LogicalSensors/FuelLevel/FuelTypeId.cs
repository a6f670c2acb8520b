/*
 * Holds three fixed Guid identifiers for fuel kinds as static readonly fields shared by all
 * callers.
 */
using System;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel
{
    public static class FuelTypeId
    {
        public static readonly Guid Petrol = new Guid("50F206D0-2A0F-4274-BCB9-197149E21F1A");
        public static readonly Guid Gas = new Guid("A74FF2CF-E62E-4FE3-9C48-F2AB9DA17CA1");
        public static readonly Guid Diesel = new Guid("8EDC3CEC-11BF-4E31-844E-D5671A085120");
    }
}
