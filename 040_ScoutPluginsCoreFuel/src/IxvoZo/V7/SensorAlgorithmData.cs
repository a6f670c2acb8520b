/*
 * Carries one value, a tank volume in litres, set once by the constructor and only readable from
 * outside the class afterwards.
 */
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V7
{
    internal sealed class SensorAlgorithmData
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SensorAlgorithmData(double tankVolumeL)
        {
            // No range check: zero, negative or NaN volumes are stored as given.
            TankVolumeL = tankVolumeL;
        }

        public double TankVolumeL { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
    }
}
