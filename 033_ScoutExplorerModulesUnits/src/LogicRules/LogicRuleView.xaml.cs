/*
 * Code-behind for a logic rule dialog view that reports fixed dialog layout settings and connects
 * two grid events to the LogicRuleViewModel held in its DataContext. A delete button click finds
 * the row's item through the clicked element's DataContext and runs the view model's
 * DeleteItemCommand. When the items grid loads, its third column is hidden if the view model is
 * read-only. Both handlers do nothing while the DataContext is not a LogicRuleViewModel.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Scout.Explorer.Modules.Units.LogicRules.LogicRuleItems;
using Scout.Infrastructure.Client.Dialog;
using Telerik.Windows.Controls.GridView;

namespace Scout.Explorer.Modules.Units.LogicRules
{
    /// <summary>
    /// Interaction logic for LogicRuleView.xaml
    /// </summary>
    public sealed partial class LogicRuleView : UserControl, IDialogView
    {
        private readonly DialogViewSetttings _viewSettings;

        public DialogViewSetttings ViewSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _viewSettings;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LogicRuleView()
        {
            this.InitializeComponent();
            this._viewSettings = new DialogViewSetttings
            {
                IsScoutLineVisible = true,
                ContentSidePadding = 0,
                ContentTopPadding = 0,
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteItemButton_Click(object sender, RoutedEventArgs e)
        {
            // The clicked element sits inside a grid row, so its DataContext is that row's item; a
            // click whose source carries no ILogicRuleItemViewModel is ignored.
            var itemToDelete = (e?.OriginalSource as FrameworkElement)?.DataContext as ILogicRuleItemViewModel;
            var viewModel = this.DataContext as LogicRuleViewModel;
            if (viewModel == null || itemToDelete == null)
                return;

            viewModel.DeleteItemCommand.Execute(itemToDelete);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogicRuleItemsGridView_OnLoaded(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as LogicRuleViewModel;
            if (viewModel == null)
                return;

            var itemsGridView = sender as RadGridView;
            if (itemsGridView?.Columns == null)
                return;

            // The delete column is found by position, so a grid with fewer than three columns is
            // left alone, and a change in column order would hide a different column.
            if (itemsGridView.Columns.Count < 3)
                return;

            var deleteColumn = itemsGridView.Columns[2];
            if (deleteColumn == null)
                return;

            if (viewModel.IsReadOnly)
            {
                deleteColumn.IsVisible = false;
            }
        }
    }
}
