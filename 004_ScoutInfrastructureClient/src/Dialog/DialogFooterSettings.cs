using System.Collections.Generic;
using System.Linq;

namespace Scout.Infrastructure.Client.Dialog
{
    public class DialogFooterSettings
    {
        public DialogFooterSettings(params DialogButton[] buttons)
        {
            Buttons = buttons ?? new DialogButton[0];
        }

        public DialogFooterSettings(IEnumerable<DialogButton> buttons)
            : this(buttons?.ToArray())
        {
        }

        /// <summary>
        /// Shown left to right in this order; null entries are skipped.
        /// </summary>
        public DialogButton[] Buttons { get; set; }
    }
}
