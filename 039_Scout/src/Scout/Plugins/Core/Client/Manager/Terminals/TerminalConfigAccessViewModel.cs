/*
 * Pairs a TerminalConfigAccessType value, which may combine flags with bitwise OR, with a display
 * title for use in a selection list. The title is either passed in or looked up by GetTitle. Both
 * setters raise change notifications on every assignment, even when the value is unchanged.
 */
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Terminals;
using System.Linq;

namespace Scout.Plugins.Core.Client.Manager.Terminals
{
    public class TerminalConfigAccessViewModel : ViewModelBase
    {
        public TerminalConfigAccessViewModel(TerminalConfigAccessType configAccessType, string title)
        {
            ConfigAccessType = configAccessType;
            Title = title;
        }

        /// <summary>
        /// Leaves Title null and ConfigAccessType at the enum's default value.
        /// </summary>
        public TerminalConfigAccessViewModel()
        {
        }

        public TerminalConfigAccessViewModel(TerminalConfigAccessType configAccessType)
        {
            ConfigAccessType = configAccessType;
            Title = GetTitle(configAccessType);
        }

        public TerminalConfigAccessType ConfigAccessType
        {
            get { return _configAccessType; }
            set
            {
                _configAccessType = value;
                RaisePropertyChanged("ConfigAccessType");
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// Compares by exact equality, so Owner combined with Administrator matches only as that
        /// full pair. Owner alone, NotChange and any other combination return an empty string.
        /// </summary>
        public static string GetTitle(TerminalConfigAccessType configAccessType)
        {
            if (configAccessType == TerminalConfigAccessType.Any)
            {
                return Properties.Resources.Terminals_ConfigAccess_Any;
            }

            if (configAccessType == (TerminalConfigAccessType.Owner | TerminalConfigAccessType.Administrator))
            {
                return Properties.Resources.Terminals_ConfigAccess_AdminOwner;
            }

            if (configAccessType == TerminalConfigAccessType.Administrator)
            {
                return Properties.Resources.Terminals_ConfigAccess_AdminOnly;
            }

            return string.Empty;
        }

        /// <summary>
        /// Passes each title explicitly rather than calling GetTitle, because GetTitle has no case
        /// for NotChange; that entry reuses the OptionMode NotChange text. A new array of four
        /// items is built on each call.
        /// </summary>
        public static TerminalConfigAccessViewModel[] GetAvailableConfigAccess()
        {
            return new[]
            {
               new TerminalConfigAccessViewModel(TerminalConfigAccessType.NotChange,Properties.Resources.OptionMode_NotChange),
               new TerminalConfigAccessViewModel(TerminalConfigAccessType.Any,Properties.Resources.Terminals_ConfigAccess_Any),
               new TerminalConfigAccessViewModel(TerminalConfigAccessType.Owner | TerminalConfigAccessType.Administrator,Properties.Resources.Terminals_ConfigAccess_AdminOwner),
               new TerminalConfigAccessViewModel(TerminalConfigAccessType.Administrator,Properties.Resources.Terminals_ConfigAccess_AdminOnly)
            };
        }

        private string _title;
        private TerminalConfigAccessType _configAccessType;
    }
}
