/*
 * Holds three fixed Guid identifiers for fuel tank kinds as static readonly fields, so every
 * caller compares against the same values.
 */
using System;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel
{
    public static class FuelTankTypeId
    {
        public static readonly Guid Main = new Guid("55B8B8EC-3D3E-4D80-8A10-C53AE7402229");
        public static readonly Guid AdditionalConsumer = new Guid("AB5E59E8-D9E4-4271-80AE-E51B277D147F");
        public static readonly Guid FuelerTank = new Guid("FDA24330-7700-4531-88EE-35A70B56595B");
    }
}
