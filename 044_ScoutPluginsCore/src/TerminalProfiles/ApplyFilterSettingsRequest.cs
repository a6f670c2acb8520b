/*
 * Carries a set of terminal ids together with the navigation filtering options to apply to them.
 * Both values are set once by the constructor behind private setters, and neither argument is
 * checked, so either may be null.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.NavigationValidation;

namespace Scout.Plugins.Core.TerminalProfiles
{
    public class ApplyFilterSettingsRequest
    {
        /// <summary>
        /// Идентификаторы терминалов.
        /// </summary>
        public IReadOnlyList<int> TerminalIds { get; private set; }

        /// <summary>
        /// Опции фильтрации.
        /// </summary>
        public NavigationValidationOptions FiltrationOptions { get; private set; }

        public ApplyFilterSettingsRequest(IReadOnlyList<int> terminalIds, NavigationValidationOptions filtrationOptions)
        {
            TerminalIds = terminalIds;
            FiltrationOptions = filtrationOptions;
        }
    }
}
