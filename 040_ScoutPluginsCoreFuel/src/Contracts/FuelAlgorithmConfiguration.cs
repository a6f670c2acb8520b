/*
 * Pairs an algorithm version string with a byte array of configuration data; both are stored as
 * given, with no null or format check.
 */
using System;
using System.Runtime.CompilerServices;

namespace Scout.Plugins.Core.Fuel.Contracts
{
    public sealed class FuelAlgorithmConfiguration
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FuelAlgorithmConfiguration(string algorithmVersion, Byte[] configuration)
        {
            AlgorithmVersion = algorithmVersion;
            Configuration = configuration;
        }

        public string AlgorithmVersion { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        
        /// <summary>
        /// The caller's array reference is kept, so later changes to that array show through this
        /// property.
        /// </summary>
        public Byte[] Configuration { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
    }
}
