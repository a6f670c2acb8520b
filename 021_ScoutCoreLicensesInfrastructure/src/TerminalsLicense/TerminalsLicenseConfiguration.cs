/*
 * Holds a terminals license's extension Guids and the maximum terminal count.
 */
using System;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Serialization;
using Scout.Licensing.Infrastructure;

namespace Scout.CoreLicenses.Infrastructure.TerminalsLicense
{
    public class TerminalsLicenseConfiguration : ILicenseConfiguration
    {
        public Guid[] Extensions { get; set; }

        public int TerminalsMaxCount { get; set; }

        /// <summary>
        /// Builds an independent copy. Guid is a value type, so the new array holds full copies of
        /// each extension, and TerminalsMaxCount is copied as is. A null Extensions stays null in
        /// the clone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ILicenseConfiguration Clone()
        {
            Guid[] extensions = null;

            if (Extensions != null)
            {
                extensions = new Guid[Extensions.Length];
                Array.Copy(Extensions, extensions, Extensions.Length);
            }

            return new TerminalsLicenseConfiguration()
            {
                Extensions = extensions,
                TerminalsMaxCount = TerminalsMaxCount
            };
        }
    }
}
