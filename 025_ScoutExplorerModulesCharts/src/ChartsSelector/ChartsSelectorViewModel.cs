/*
 * Dialog view model for picking charts from a two-level checkable tree. The constructor makes a
 * parent tree item for each chart group and a child item for each chart, copying each chart's
 * IsChecked onto its item. New selections arrive through CheckedItems, whose setter syncs the
 * charts' flags and refreshes the OK command. OK raises Completed with true and Cancel raises it
 * with null.
 */
namespace Scout.Explorer.Modules.Charts.ChartsSelector
{
    using System;
    using System.Linq;
    using Scout.Explorer.Modules.Charts.Properties;
    using Scout.Explorer.Modules.Charts.ChartsSelector.Charts;
    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Client.Commands;
    using Scout.Infrastructure.Client.Controls.CheckableTree;
    using Scout.Infrastructure.Client.Dialog;

    public sealed class ChartsSelectorViewModel : ViewModelBase, IDialog
    {
        public event EventHandler<DialogResultEventArgs> Completed;

        private CheckableTreeItem[] _targetTreeViewModel;
        public CheckableTreeItem[] TargetTreeViewModel
        {
            get { return _targetTreeViewModel; }
            set { _targetTreeViewModel = value; }
        }

        private CheckableTreeItem[] _checkedItems;
        public CheckableTreeItem[] CheckedItems
        {
            get { return _checkedItems; }
            set
            {
                // Check all items in Array
                foreach (CheckableTreeItem model in value)
                {
                    // Items whose Data is not a ChartViewModel, such as group nodes carrying a
                    // ChartGroupViewModel, are skipped.
                    ChartViewModel chart = (model?.Data as ChartViewModel);
                    if (chart != null)
                    {
                        chart.IsChecked = true;
                    }
                }

                // Uncheck items not in Array
                foreach (CheckableTreeItem previousModel in CheckedItems)
                {
                    ChartViewModel chart = previousModel?.Data as ChartViewModel;

                    // This runs before _checkedItems is replaced, so CheckedItems still returns
                    // the previous selection. A chart present in both arrays stays checked because
                    // membership in the new array is tested with ==.
                    if (chart != null && !value.Any(c => (c?.Data as ChartViewModel) == chart))
                    {
                        chart.IsChecked = false;
                    }
                }

                _checkedItems = value;
                // Whether OK is enabled depends on the new array's length, so the command must
                // re-query CanApply after the assignment above.
                ApplyCommand.RaiseCanExecuteChanged();
            }
        }

        private readonly DialogHeaderSettings _headerSettings;
        public DialogHeaderSettings HeaderSettings
        {
            get { return _headerSettings; }
        }

        private readonly DialogFooterSettings _footerSettings;
        public DialogFooterSettings FooterSettings
        {
            get { return _footerSettings; }
        }

        private readonly DelegateCommand _applyCommand;
        public DelegateCommand ApplyCommand
        {
            get { return _applyCommand; }
        }

        private readonly DelegateCommand _cancelCommand;
        public DelegateCommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        public ChartsSelectorViewModel(ChartGroupViewModel[] groupedCharts)
        {
            _applyCommand = new DelegateCommand(Apply, CanApply);
            _cancelCommand = new DelegateCommand(Cancel);

            var buttons = new[]
            {
                DialogButton.CreateOkButton(ApplyCommand),
                DialogButton.CreateCancelButton(CancelCommand)
            };

            _footerSettings = new DialogFooterSettings(buttons);
            _headerSettings = new DialogHeaderSettings(Resources.ChartSelector_Title);

            // A null group leaves a null slot in target, and a null chart leaves a null slot in
            // its group's child array, so indexes match the input arrays.
            var target = new CheckableTreeItem[groupedCharts.Length];
            var checkedChartTreeItems = new System.Collections.Generic.List<CheckableTreeItem>(groupedCharts.Length);

            for (int i = 0; i < groupedCharts.Length; i++)
            {
                ChartGroupViewModel chartGroupItem = groupedCharts[i];
                if (chartGroupItem != null)
                {
                    var addGrapTreeItems = new CheckableTreeItem[chartGroupItem.Charts.Count];

                    // Iterate over all Charts inside of one ChartGroup
                    for (int j = 0; j < chartGroupItem.Charts.Count; j++)
                    {
                        ChartViewModel curChartGroupElement = chartGroupItem.Charts[j];
                        if (curChartGroupElement != null)
                        {
                            // The chart's state is read before its tree item is built and then
                            // copied onto the item. For example, two groups where only the second
                            // chart of the first group is checked give one entry in
                            // checkedChartTreeItems.
                            bool isItemChecked = curChartGroupElement.IsChecked;

                            var currTreeItem = new CheckableTreeItem(curChartGroupElement.Title, curChartGroupElement, false);
                            addGrapTreeItems[j] = currTreeItem;
                            currTreeItem.IsChecked = isItemChecked;

                            if (isItemChecked)
                                checkedChartTreeItems.Add(currTreeItem);
                        }
                    }

                    var groupItemChart = new CheckableTreeItem(chartGroupItem.Title, chartGroupItem, addGrapTreeItems, false);
                    target[i] = groupItemChart;
                }
            }

            TargetTreeViewModel = target;
            // The field is set directly rather than through the setter, so chart flags are not
            // rewritten here. With nothing preselected, OK starts disabled.
            _checkedItems = checkedChartTreeItems.ToArray();
        }

        private void Apply()
        {
            // Copying the event to a local means a subscriber that detaches between the null check
            // and the call cannot cause a null invocation.
            var handler = Completed;
            if (handler != null)
                handler(this, new DialogResultEventArgs(true));
        }

        private void Cancel()
        {
            // Reports a null result, where Apply reports true.
            var handler = Completed;
            if (handler != null)
                handler(this, new DialogResultEventArgs(null));
        }

        private bool CanApply()
        {
            // _checkedItems is always set by the constructor, so an empty selection here returns
            // false and disables OK.
            return _checkedItems.Length > 0;  
        }
    }
}
