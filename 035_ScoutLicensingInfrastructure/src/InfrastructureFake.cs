using Scout.Infrastructure;
using Scout.Infrastructure.Configuration;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Security;

namespace Scout.Licensing.Infrastructure
{
    /// <summary>
    /// Class for creation and initialization of infrastructures.
    /// </summary>
    public static class InfrastructureFake
    {
        /// <summary>
        /// Initialize dynamic infrastructure.
        /// </summary>
        public static void Init()
        {
        }

    }
}
