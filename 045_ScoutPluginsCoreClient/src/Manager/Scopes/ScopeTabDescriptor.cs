/*
 * Immutable data carriers for scope tabs: a busy flag with an optional title, a toolbar button
 * made of a tooltip, a command and an icon, a tab made of a header, a view, a view model and
 * buttons, and a Guid paired with a tab provider.
 */
using System.Windows;
using System.Windows.Media;
using Scout.Infrastructure.Client.Commands;

namespace Scout.Plugins.Core.Client.Manager.Scopes
{
    public struct ScopeTabBusyState
    {
        public bool IsBusy {get; private set;}
		public string BusyTitle { get; private set; }
        /// <summary>
        /// Chaining to this() zero-initialises the struct first, which lets the constructor assign
        /// through the auto-property setters.
        /// </summary>
        public ScopeTabBusyState(bool isBusy, string busyTitle = null) : this()
        {
            this.IsBusy = isBusy;
			this.BusyTitle = busyTitle;
        }
    }

    public sealed class ScopeTabButtonDescriptor
    {
        public string TooltipText {get; private set;}
        public DelegateCommand Command {get; private set;}
        public ImageSource Icon {get; private set;}

        public ScopeTabButtonDescriptor(string tooltipText, DelegateCommand command, ImageSource icon)
        {
            this.TooltipText = tooltipText;
            this.Command = command;
            this.Icon = icon;
        }
    }

    public class ScopeTabDescriptor
    {
        public FrameworkElement View {get; private set;}
        public IScopeTabViewModel ViewModel {get; private set;}
        public ScopeTabButtonDescriptor[] Buttons {get; private set;}
        public string HeaderText {get; private set;}

        public ScopeTabDescriptor(string headerText, FrameworkElement view, IScopeTabViewModel viewModel, ScopeTabButtonDescriptor[] buttons)
        {
            this.HeaderText = headerText;
            this.View = view;
            this.ViewModel = viewModel;
            // A null button array becomes an empty array, so code reading Buttons can enumerate it
            // without a null check.
            this.Buttons = buttons ?? new ScopeTabButtonDescriptor[0];
        }
    }

    public class ScopeTabInfo
    {
        public System.Guid Id { get; private set; }
        public IScopeTabProvider ScopeTabProvider { get; private set; }

        /// <summary>
        /// Both values are stored exactly as given; neither is checked.
        /// </summary>
        public ScopeTabInfo(System.Guid id, IScopeTabProvider scopeTabProvider)
        {
            this.Id = id;
            this.ScopeTabProvider = scopeTabProvider;
        }
    }
}
