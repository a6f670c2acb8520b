/*
 * Provides a static Init method whose body is empty, so calling it does nothing.
 */
using System.Runtime.CompilerServices;

namespace Scout.CoreLicenses.Infrastructure
{
    public static class CoreLicensesFake
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Init()
        {

        }
    }
}
