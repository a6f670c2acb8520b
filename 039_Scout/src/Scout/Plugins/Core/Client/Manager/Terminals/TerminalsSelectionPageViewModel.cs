using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Wizards;
using Telerik.Windows.Data;

namespace Scout.Plugins.Core.Client.Manager.Terminals
{
    /// <summary>
    /// Terminals page of a terminal wizard, as the assign-terminals wizard's page: lists the
    /// context's terminals, ticks the ones chosen before, and is valid only while at least one is
    /// ticked.
    /// </summary>
    internal abstract class TerminalsSelectionPageViewModel<T> : WizardPageViewModelBase
        where T : ViewModelBase
    {
        private readonly Func<IList<T>> _getTerminals;
        private readonly Func<T, bool> _isSelected;
        private readonly Action<T, bool> _setSelected;
        private readonly Func<T, bool> _isInitiallySelected;
        private readonly Action<IEnumerable<T>> _applySelection;
        private IList<T> _terminals;
        private QueryableCollectionView _filteredTerminals;

        /// <param name="getTerminals">The terminals the context offers.</param>
        /// <param name="isSelected">Reads a terminal's tick.</param>
        /// <param name="setSelected">Sets a terminal's tick.</param>
        /// <param name="isInitiallySelected">Whether the context holds the terminal as chosen before the page is shown.</param>
        /// <param name="applySelection">Hands the ticked terminals back to the context.</param>
        protected TerminalsSelectionPageViewModel(Func<IList<T>> getTerminals, Func<T, bool> isSelected, Action<T, bool> setSelected,
            Func<T, bool> isInitiallySelected, Action<IEnumerable<T>> applySelection)
        {
            _getTerminals = getTerminals;
            _isSelected = isSelected;
            _setSelected = setSelected;
            _isInitiallySelected = isInitiallySelected;
            _applySelection = applySelection;
            CheckAllTerminalsCommand = new DelegateCommand(() => ToggleAllTerminalsCheckStatus(true));
            UncheckAllTerminalsCommand = new DelegateCommand(() => ToggleAllTerminalsCheckStatus(false));
        }

        public DelegateCommand CheckAllTerminalsCommand { get; private set; }

        public DelegateCommand UncheckAllTerminalsCommand { get; private set; }

        public IList<T> Terminals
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
            var terminals = _getTerminals();
            if (_terminals != null && _terminals == terminals)
                return;

            if (_terminals != null)
            {
                foreach (var terminal in _terminals)
                {
                    terminal.PropertyChanged -= OnTerminalPropertyChanged;
                }
            }

            _terminals = terminals ?? new T[0];
            foreach (var terminal in _terminals)
            {
                terminal.PropertyChanged += OnTerminalPropertyChanged;
                _setSelected(terminal, _isInitiallySelected(terminal));
            }

            IsValid = HasSelectedTerminals();

            // Grid filtering and select-all act on the same items.
            _filteredTerminals = new QueryableCollectionView(_terminals);
            RaisePropertyChanged("Terminals");
            RaisePropertyChanged("FilteredTerminals");
        }

        public bool HasSelectedTerminals()
        {
            return _terminals != null && _terminals.Any(_isSelected);
        }

        public override bool ApplyPageChanges()
        {
            _applySelection(_terminals.Where(_isSelected));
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

            foreach (T terminal in _filteredTerminals)
            {
                _setSelected(terminal, isChecked);
            }
        }

        private void OnTerminalPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IsValid = HasSelectedTerminals();
        }
    }
}
