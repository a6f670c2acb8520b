/*
 * Holds the command, tooltip text and icon for one toolbar button, and ScopeTabsView binds a
 * button it creates to these three properties.
 */
#region using

using System.Windows.Media;
using Scout.Infrastructure.Client.Commands;

#endregion

namespace Scout.Plugins.Core.Client.Manager.ScopeTabs
{
    public class ScopeTabButtonViewModel
    {
        private readonly string _toolTipText;
        private DelegateCommand _command;
        private ImageSource _icon;

        /// <summary>
        /// Values are fixed here: both setters are private, the tooltip field is readonly, and no
        /// change notification is raised.
        /// </summary>
        public ScopeTabButtonViewModel(DelegateCommand command, string toolTipText, ImageSource imageSource)
        {
            _toolTipText = toolTipText;
            Command = command;
            Icon = imageSource;
        }

        public DelegateCommand Command
        {
            get { return _command; }
            private set { _command = value; }
        }

        public string ToolTipText
        {
            get { return _toolTipText; }
        }

        public ImageSource Icon
        {
            get { return _icon; }
            private set { _icon = value; }
        }
    }
}
