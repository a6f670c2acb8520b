/*
 * Presents one TerminalDto in a terminal list, with each display property reading straight from
 * the wrapped DTO, which is set only in the constructor. Because nothing else replaces the DTO
 * reference, the constructor raises change notifications for all properties once, and afterwards
 * only IsSelected changes. A null DTO is allowed: HasTerminal reports it, and every
 * terminal-derived getter then returns null, or -1 for TerminalId.
 */
using System;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Devices;
using Scout.Plugins.Core.Terminals;

namespace Scout.Plugins.Core.Client.Manager.Terminals
{
    public class TerminalViewModel : ViewModelBase
    {
        /// <summary>
        /// 600 seconds is 10 minutes and 3600 seconds is one hour; both are read-only values shared
        /// by all instances.
        /// </summary>
        public static readonly TimeSpan DelayTime = TimeSpan.FromSeconds(600);
        public static readonly TimeSpan OfflineTime = TimeSpan.FromSeconds(3600);

        public TerminalViewModel(TerminalDto terminal)
        {
            Terminal = terminal;
            
            RaiseAllPropertiesChanged();
        }

        public TerminalDto Terminal
        {
            get { return _terminal; }
            private set { _terminal = value; }
        }

        public bool HasTerminal
        {
            get { return Terminal != null; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Returning early on an equal value keeps repeated assignments from raising
                // redundant IsSelected notifications.
                if (_isSelected == value) return;

                _isSelected = value;

                RaisePropertyChanged("IsSelected");
            }
        }

        public string EnableLogText
        {
            get
            {
                if (Terminal == null) return null;

                // Picks one of two localized strings from the EnableLog flag.
                if (!Terminal.EnableLog)
                {
                    return Properties.Resources.ScopeTerminalsView_LogDisabled;
                }
                else
                {
                    return Properties.Resources.ScopeTerminalsView_LogEnabled;
                }
            }
        }

        public string DeviceRevision
        {
            get
            {
                if (Terminal == null) return null;
                return Terminal.DeviceRevision;
            }
        }

        public string ProtocolType
        {
            get
            {
                if (Terminal == null) return null;
                
                // Turns the device type into a title through the shared DeviceTypeModel instance
                // rather than showing the raw identifier.
                return DeviceTypeModel.Instance.GetDeviceTypeTitle(Terminal.DeviceId.DeviceType);
            }
        }

        public string FirmwareVersion
        {
            get
            {
                if (Terminal == null) return null;
                return Terminal.FirmwareVersion;
            }
        }

        public string TerminalSerialId
        {
            get
            {
                if (Terminal == null) return null;

                return Terminal.DeviceId.SerialId;
            }
        }

        public int TerminalId
        {
            get
            {
                if (Terminal == null) return -1;

                return Terminal.TerminalId;
            }
        }

        public string SimNumber
        {
            get
            {
                if (Terminal == null)
                    return null;
                return Terminal.SimNumber;
            }
        }

        private TerminalDto _terminal;
        private bool _isSelected;
    }
}
