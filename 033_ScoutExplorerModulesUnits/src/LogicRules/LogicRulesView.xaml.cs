/*
 * Code-behind for a logic-rules view that forwards user input to a LogicRulesViewModel taken from
 * the DataContext. Key handlers track Ctrl and C in two fields across key-down and key-up, so copy
 * runs when the chord is released. Paste runs when Ctrl+V is pressed, and delete runs when Delete
 * is released. The button and key handlers do nothing when no view model is set or it is
 * read-only. A left click gives the view keyboard focus so its key handlers receive input.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Scout.Explorer.Modules.Units.LogicRules
    {
    /// <summary>
    /// Interaction logic for LogicRulesView.xaml
    /// </summary>
    public sealed partial class LogicRulesView
        {
        /// <summary>
        /// Set on C key-down and cleared on C key-up; together with _isCtrlDown it lets key-up see
        /// that a Ctrl+C chord is being released in either order.
        /// </summary>
        private bool _isCDown;
        private bool _isCtrlDown;

        /// <summary>
        /// Fetch the viewmodel for the current view. If the DataContext is not
        /// Available yet or is null. i.e. if Not loaded. valildate and safe guard
        /// code should guard against null actions.
        /// </summary>
        public LogicRulesViewModel ViewModel
            {
            get
                {
                return DataContext as LogicRulesViewModel;
                }
            set
                {
                DataContext = value;
                }
            }

        public LogicRulesView()
            {
            InitializeComponent();
            // Needed so the Focus call on left mouse down can take focus and key events reach this
            // view.
            Focusable = true;
            }

        private void DeleteLogicRuleButton_Click(object sender, RoutedEventArgs e)
            {
            if (ViewModel == null || ViewModel.IsReadOnly)
                {
                return;
                }

            // The clicked element's DataContext is the row item; if it is not a
            // LogicRuleViewModel, null is passed to the command.
            var dataContext = (e?.OriginalSource as FrameworkElement)?.DataContext;
            var logicRuleViewModel = dataContext as LogicRuleViewModel;
            ViewModel.DeleteLogicRuleCommand.Execute(logicRuleViewModel);
            }

        private void LogicRulesView_OnKeyDown(object sender, KeyEventArgs e)
            {
            if (ViewModel == null || ViewModel.IsReadOnly)
                {
                return;
                }

            var isCtrlDown = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
            var isCDown = e.Key == Key.C;
            if (isCtrlDown)
                {
                _isCtrlDown = true;
                }

            if (isCDown)
                {
                _isCDown = true;
                }

            if (isCtrlDown && e.Key == Key.V)
                {
                ViewModel.PasteLogicRulesFromClipboardCommand.Execute();
                }
            }

        private void LogicRulesView_OnKeyUp(object sender, KeyEventArgs e)
            {
            if (ViewModel == null || ViewModel.IsReadOnly)
                {
                return;
                }

            if (e.Key == Key.Delete)
                {
                ViewModel.DeleteSelectedLogicRulesCommand.Execute();
                }

            // True whenever Ctrl is not held now, not only when Ctrl itself is the released key.
            var isCtrlUp = (Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control;
            var isCUp = e.Key == Key.C;
            if (isCtrlUp)
                {
                _isCtrlDown = false;
                }

            if (isCUp)
                {
                _isCDown = false;
                }

            // && binds before ||. Example: hold Ctrl, press C, release C gives _isCtrlDown true
            // and isCUp true, so copy runs once; releasing Ctrl afterwards finds _isCDown already
            // false, so it does not copy again.
            if (isCtrlUp && _isCDown || _isCtrlDown && isCUp)
                {
                ViewModel.CopySelectedLogicRulesToClipboardCommand.Execute();
                }
            }

        private void LogicRulesGridView_OnSelectionChanged(object sender, SelectionChangedEventArgs changedEventArgs)
            {
            if (ViewModel == null)
                {
                return;
                }

            // If SelectedItems is not an ObservableCollection<object>, the cast yields null and
            // null is assigned.
            var selectedItems = LogicRulesGridView?.SelectedItems as ObservableCollection<object>;
            ViewModel.SelectedItems = selectedItems;
            }

        private void LogicRulesView_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
            Focus();
            }
        }
    }
