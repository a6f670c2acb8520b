using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Terminals;

namespace Scout.Plugins.Core.Client.Manager.Users.EditManyUsersWizard
{
    /// <summary>
    /// Data shared by the pages of the users mass edit wizard: the users offered and ticked, the
    /// replacement options offered for each property and the ones chosen.
    /// </summary>
    public sealed class UserMassEditWizardContext
    {
        private readonly string[] _options;

        public UserMassEditWizardContext()
        {
            // Each property is left as it is, switched on or switched off: the options stand in
            // the order of OptionMode.
            _options = new[] { Resources.OptionMode_NotChange, Resources.OptionMode_Enable, Resources.OptionMode_Disable };
            AvailableConfigIsEnabled = _options;
            AvailableConfigIsTemplatedUser = _options;
            AvailableConfigIsExtendedFunctionality = _options;
        }

        /// <summary>
        /// What a chosen option does, by its place in the offered list; no choice leaves the
        /// property unchanged.
        /// </summary>
        public OptionMode GetOptionMode(string option)
        {
            int index = option == null ? -1 : Array.IndexOf(_options, option);
            return index < 0 ? OptionMode.NotChange : (OptionMode)index;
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
