/*
 * Holds a tank's capacity in litres together with an IFuelCalculator instance, as readonly public
 * fields fixed at construction.
 */
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Calculation;

namespace Scout.Plugins.Core.Fuel.Contracts
{
    public sealed class FuelTankParameters
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FuelTankParameters(double tankVolumeL, IFuelCalculator fuelCalculator)
        {
            TankVolumeL = tankVolumeL;
            FuelCalculator = fuelCalculator;
        }

        public readonly double TankVolumeL;
        public readonly IFuelCalculator FuelCalculator;
    }
}
