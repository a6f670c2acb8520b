using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Terminals.AutoUpdate.Dto;
namespace Scout.Plugins.Core.Terminals.AutoUpdate
{
    /// <summary>
    /// Repository for the firmware auto-update settings of terminals.
    /// </summary>
    public interface ITerminalAutoUpdateRepository
        : IRepository
    {
        /// <summary>
        /// Gets the recommended version of the firmware.
        /// </summary>
        /// <returns>The recommended version of the firmware.</returns>
        FirmwareDto GetRecommendedVersion();

        /// <summary>
        /// Gets the all terminal auto updates list.
        /// </summary>
        /// <returns>The all terminal auto updates list.</returns>
        TerminalAutoUpdatesDto GetAllTerminalAutoUpdates();
    }
}
