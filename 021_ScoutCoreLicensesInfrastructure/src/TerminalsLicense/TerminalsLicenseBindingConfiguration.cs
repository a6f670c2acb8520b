/*
 * Holds the device ids of the terminals bound to a terminals license. Clone returns a new object
 * with its own array.
 */
using System;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Serialization;
using Scout.Licensing.Infrastructure;

namespace Scout.CoreLicenses.Infrastructure.TerminalsLicense
{
    public class TerminalsLicenseBindingConfiguration : ILicenseBindingConfiguration
    {
        public DeviceId[] Terminals { get; set; }

        /// <summary>
        /// Copies Terminals into a new array of the same length, so resizing or replacing elements
        /// of the copy leaves the original untouched. A null Terminals stays null in the clone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ILicenseBindingConfiguration Clone()
        {
            DeviceId[] terminals = null;

            if (Terminals != null)
            {
                terminals = new DeviceId[Terminals.Length];
                Array.Copy(Terminals, terminals, Terminals.Length);
            }
            
            return new TerminalsLicenseBindingConfiguration
            {
                Terminals = terminals
            };
        }
    }
}
