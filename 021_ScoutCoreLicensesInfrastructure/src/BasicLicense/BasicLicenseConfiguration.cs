/*
 * Holds a basic license's limits, a universal flag and a maximum terminal count, and copies both
 * into a new instance on Clone.
 */
using System.Runtime.CompilerServices;
using Scout.Licensing.Infrastructure;

namespace Scout.CoreLicenses.Infrastructure.BasicLicense
{
    public class BasicLicenseConfiguration : ILicenseConfiguration
    {
        private bool m_IsUniversal;
        public bool IsUniversal
        {
            get { return m_IsUniversal; }
            set { m_IsUniversal = value; }
        }

        private int m_TerminalsMaxCount;
        public int TerminalsMaxCount
        {
            get { return m_TerminalsMaxCount; }
            set { m_TerminalsMaxCount = value; }
        }

        /// <summary>
        /// Both fields are value types, so the copy shares nothing with the original. Any new field
        /// must be copied here too, or clones will get its default value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ILicenseConfiguration Clone()
        {
            var result = new BasicLicenseConfiguration();
            result.IsUniversal = this.IsUniversal;
            result.TerminalsMaxCount = this.TerminalsMaxCount;
            return result;
        }
    }
}
