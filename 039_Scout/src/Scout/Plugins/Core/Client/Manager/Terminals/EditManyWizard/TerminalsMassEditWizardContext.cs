using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.Terminals;

namespace Scout.Plugins.Core.Client.Manager.Terminals.EditManyWizard
{
    /// <summary>
    /// State shared by the pages of the terminal mass edit wizard: the terminals offered, the
    /// ones chosen (by device id) and the config access chosen for them.
    /// </summary>
    public class TerminalsMassEditWizardContext
    {
        /// <summary>
        /// The terminals the user may edit.
        /// </summary>
        public ScopeTerminalViewModel[] Terminals { get; set; }

        /// <summary>
        /// The config access choices offered.
        /// </summary>
        public TerminalConfigAccessViewModel[] AvailableConfigAccess { get; set; }

        /// <summary>
        /// Device ids of the chosen terminals.
        /// </summary>
        public HashSet<DeviceId> SelectedDeviceIds { get; set; }

        /// <summary>
        /// The config access to write; NotChange leaves each terminal's own.
        /// </summary>
        public TerminalConfigAccessType SelectedConfigAccess { get; set; } = TerminalConfigAccessType.NotChange;

        /// <summary>
        /// The offered terminals whose device id is chosen, in list order.
        /// </summary>
        public ScopeTerminalViewModel[] GetSelectedTerminals()
        {
            if (Terminals == null || SelectedDeviceIds == null)
            {
                return new ScopeTerminalViewModel[0];
            }

            return Terminals.Where(item => item != null && item.Terminal != null && SelectedDeviceIds.Contains(item.Terminal.DeviceId)).ToArray();
        }
    }
}
