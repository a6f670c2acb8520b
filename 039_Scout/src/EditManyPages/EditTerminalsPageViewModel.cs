using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.Client.Manager.Terminals;
using Scout.Plugins.Core.Client.Manager.Terminals.EditManyWizard;
using Telerik.Windows.Data;

namespace EditManyPages
{
    /// <summary>
    /// Terminals page of the terminal mass edit wizard: lists the context's terminals, ticks the
    /// ones chosen before, and is valid only while at least one is ticked.
    /// </summary>
    internal sealed class EditTerminalsPageViewModel : WizardPageViewModelBase
    {
        private readonly TerminalsMassEditWizardContext _context;
        private ScopeTerminalViewModel[] _terminals;
        private QueryableCollectionView _filteredTerminals;

        public EditTerminalsPageViewModel(TerminalsMassEditWizardContext context)
        {
            _context = context;
            CheckAllTerminalsCommand = new DelegateCommand(() => ToggleAllTerminalsCheckStatus(true));
            UncheckAllTerminalsCommand = new DelegateCommand(() => ToggleAllTerminalsCheckStatus(false));
        }

        public DelegateCommand CheckAllTerminalsCommand { get; private set; }

        public DelegateCommand UncheckAllTerminalsCommand { get; private set; }

        public ScopeTerminalViewModel[] Terminals
        {
            get { return _terminals; }
        }

        public QueryableCollectionView FilteredTerminals
        {
            get { return _filteredTerminals; }
        }

        public sealed override void OnInit()
        {
            // Re-entering the page with the same list keeps the current ticks.
            if (_terminals == _context.Terminals)
                return;

            if (_terminals != null)
            {
                foreach (var terminal in _terminals)
                {
                    terminal.PropertyChanged -= OnTerminalPropertyChanged;
                }
            }

            _terminals = _context.Terminals ?? new ScopeTerminalViewModel[0];
            var selected = _context.SelectedDeviceIds ?? new HashSet<DeviceId>();
            foreach (var terminal in _terminals)
            {
                terminal.PropertyChanged += OnTerminalPropertyChanged;
                terminal.IsSelected = terminal.Terminal != null && selected.Contains(terminal.Terminal.DeviceId);
            }

            IsValid = HasSelectedTerminals();

            // Grid filtering and select-all act on the same items.
            _filteredTerminals = new QueryableCollectionView(_terminals);
            RaisePropertyChanged("Terminals");
            RaisePropertyChanged("FilteredTerminals");
        }

        public bool HasSelectedTerminals()
        {
            return _terminals != null && _terminals.Any(item => item.IsSelected);
        }

        public override bool ApplyPageChanges()
        {
            _context.SelectedDeviceIds = new HashSet<DeviceId>(_terminals
                .Where(t => t.IsSelected && t.Terminal != null)
                .Select(t => t.Terminal.DeviceId));
            return true;
        }

        public override void Cancel()
        {
        }

        /// <summary>
        /// Walks the filtered view, so select-all and clear-all touch only rows matching the search.
        /// </summary>
        private void ToggleAllTerminalsCheckStatus(bool isChecked)
        {
            if (_filteredTerminals == null)
                return;

            foreach (ScopeTerminalViewModel terminal in _filteredTerminals)
            {
                terminal.IsSelected = isChecked;
            }
        }

        private void OnTerminalPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IsValid = HasSelectedTerminals();
        }
    }
}
