/*
 * Wraps one OptionMode value with a localized title for display in a selection list, and
 * GetAvailableModes builds the list of three choices. The title is computed once in the
 * constructor through GetTitle. Assigning TerminalAutoUpdateFirmwareMode later does not recompute
 * it.
 */
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Terminals;

namespace Scout.Plugins.Core.Client.Manager.Terminals
{
    public class OptionModeViewModel : ViewModelBase
    {
        public OptionModeViewModel(OptionMode optionMode)
        {
            TerminalAutoUpdateFirmwareMode = optionMode;
            _title = GetTitle(optionMode);
        }

        public OptionMode TerminalAutoUpdateFirmwareMode
        {
            get { return _terminalAutoUpdateFirmwareMode; }
            set
            {
                _terminalAutoUpdateFirmwareMode = value;
                RaisePropertyChanged("TerminalAutoUpdateFirmwareMode");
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
        /// Returns the resource string for NotChange, Enable or Disable, and an empty string for
        /// any other value.
        /// </summary>
        public string GetTitle(OptionMode terminalAutoUpdateFirmwareMode)
        {
            if (terminalAutoUpdateFirmwareMode == OptionMode.NotChange)
            {
                return Properties.Resources.OptionMode_NotChange;
            }

            if (terminalAutoUpdateFirmwareMode == OptionMode.Enable)
            {
                return Properties.Resources.OptionMode_Enable;
            }

            if (terminalAutoUpdateFirmwareMode == OptionMode.Disable)
            {
                return Properties.Resources.OptionMode_Disable;
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds new instances on every call, ordered NotChange, Enable, Disable, so items from
        /// separate calls are distinct objects.
        /// </summary>
        public static OptionModeViewModel[] GetAvailableModes()
        {
            return new[]
            {
               new OptionModeViewModel(OptionMode.NotChange),
               new OptionModeViewModel(OptionMode.Enable),
               new OptionModeViewModel(OptionMode.Disable)
            };
        }

        public string _title;
        private OptionMode _terminalAutoUpdateFirmwareMode;
    }
}
