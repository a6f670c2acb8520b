using System.Collections.Generic;
using Scout.Plugins.Core.Client.Manager.Properties;

namespace Scout.Plugins.Core.Client.Manager.Users.EditManyUsersWizard
{
    /// <summary>
    /// Data shared by the pages of the users mass edit wizard: the users offered and ticked, the
    /// replacement options offered for each property and the ones chosen.
    /// </summary>
    public sealed class UserMassEditWizardContext
    {
        public UserMassEditWizardContext()
        {
            // Each property is left as it is, switched on or switched off.
            var options = new[] { Resources.OptionMode_NotChange, Resources.OptionMode_Enable, Resources.OptionMode_Disable };
            AvailableConfigIsEnabled = options;
            AvailableConfigIsTemplatedUser = options;
            AvailableConfigIsExtendedFunctionality = options;
        }

        public UserViewModel[] Users { get; set; }

        public HashSet<int> SelectedUserIds { get; set; }

        public string[] AvailableConfigIsEnabled { get; private set; }

        public string[] AvailableConfigIsTemplatedUser { get; private set; }

        public string[] AvailableConfigIsExtendedFunctionality { get; private set; }

        public string SelectedConfigIsEnabled { get; set; }

        public string SelectedConfigIsTemplatedUser { get; set; }

        public string SelectedConfigIsExtendedFunctionality { get; set; }

        public string SelectedConfigBlockingDescription { get; set; }
    }
}
