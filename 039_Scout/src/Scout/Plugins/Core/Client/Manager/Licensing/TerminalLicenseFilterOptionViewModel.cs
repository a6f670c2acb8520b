/*
 * Wraps one TerminalLicenseFilter value as an option in a terminal filter list. Text gives the
 * localized label shown for it.
 */
using System;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Terminals;

namespace Scout.Plugins.Core.Client.Manager.Licensing
{
    public class TerminalLicenseFilterOptionViewModel
    {
        #region Public Properties

        /// <summary>
        /// This is set only by the constructor, so the option's filter value does not change later.
        /// </summary>
        public TerminalLicenseFilter FilterType { get; private set; }

        public String Text
        {
            get
            {
                switch (FilterType)
                {
                    case TerminalLicenseFilter.Licensed:
                        return Resources.TerminalLicenseFilterOption_Text_TerminalsWithLicenses;
                    case TerminalLicenseFilter.NotLicensed:
                        return Resources.TerminalLicenseFilterOption_Text_TerminalsWithoutLicenses;
                    case TerminalLicenseFilter.All:
                        return Resources.TerminalLicenseFilterOption_Text_Show_all_terminals;
                    // Values outside Licensed, NotLicensed and All show an empty label instead of
                    // throwing.
                    default:
                        return "";
                }
            }
        }

        #endregion

        #region Constructor

        public TerminalLicenseFilterOptionViewModel(TerminalLicenseFilter filterTerminalsType)
        {
            FilterType = filterTerminalsType;
        }

        #endregion
    }
}
