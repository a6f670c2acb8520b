/*
 * Wizard step that lets the user tick report templates. OnInit takes the item list from the shared
 * page state, subscribes to each item's changes, re-ticks items whose template id is already in
 * SelectedUnitIds, and wraps the list in a view for the grid. Every item change recomputes
 * IsValid, and ApplyPageChanges writes the ticked ids back to the state.
 */
using System.Collections.Generic;

using System.ComponentModel;

using System.Linq;

using Scout.Infrastructure.Client.Commands;

using Scout.Plugins.Core.Client.Manager.Reports;



using Scout.Infrastructure.Client.Wizards;

using Telerik.Windows.Data;





internal sealed class ReportTemplateSelectionStep : WizardPageViewModelBase

{

    #region Fields



    private readonly ReportTemplateSelectionPage _state;


    private readonly DelegateCommand _checkAllItemsCommand;



    private readonly DelegateCommand _uncheckAllItemsCommand;



    private List<ReportTemplateViewModel> _items;



    private QueryableCollectionView _filteredItems;



    #endregion



    #region Properties



    public DelegateCommand CheckAllItemsCommand => _checkAllItemsCommand;



    public DelegateCommand UncheckAllItemsCommand => _uncheckAllItemsCommand;



    public List<ReportTemplateViewModel> Items => _items;



    public QueryableCollectionView FilteredItems => _filteredItems;



    #endregion



    #region Construction and Destruction - Public



    public ReportTemplateSelectionStep(ReportTemplateSelectionPage state)

    {

        _state = state;



        _checkAllItemsCommand = new DelegateCommand(CheckAllItems);

        _uncheckAllItemsCommand = new DelegateCommand(UncheckAllItems);

    }



    #endregion



    #region Methods - Public - overriden methods for base class



    public sealed override void OnInit()

    {

        // Same list instance as last time: subscriptions and ticks are already in place, so
        // nothing is redone.
        if (_items == _state.Items)

        {

            return;

        }



        // Detach from the old list so its items no longer drive IsValid here.
        if (_items != null)

        {

            foreach (var item in _items)

            {

                item.PropertyChanged -= OnItemPropertyChanged;

            }

        }



        _items = _state.Items;



        if (_items != null)

        {

            foreach (var item in _items)

            {

                item.PropertyChanged += OnItemPropertyChanged;

            }



            foreach (var item in _items)

            {

                // Only adds ticks; an item whose id is absent from SelectedUnitIds keeps whatever
                // IsSelected it already had.
                if (_state.SelectedUnitIds.Contains(item.OriginalObject.ReportTemplateId))

                {

                    item.IsSelected = true;

                }

            }

            IsValid = HasSelectedItems();

        }



        // A new view is built each time the list changes, so both Items and FilteredItems are
        // announced to bindings.
        _filteredItems = new QueryableCollectionView(_items);

        RaisePropertyChanged(nameof(Items));



        RaisePropertyChanged(nameof(FilteredItems));

    }



    public bool HasSelectedItems()

    {

        if (_items != null)

        {

            return _items.Count(item => item.IsSelected) > 0;

        }

        return false;

    }



    public override bool ApplyPageChanges()
    {

        // Replaces the stored set with the ids of ticked items; a ticked item without
        // OriginalObject contributes 0, and repeated ids collapse in the HashSet.
        _state.SelectedUnitIds =

            new HashSet<int>(_items.Where(item => item.IsSelected)

                .Select(item => item.OriginalObject?.ReportTemplateId ?? 0));



        return true;

    }



    public override void Cancel()

    {

    }



    #endregion



    #region Methods - Private



    private void SetItems(bool isSelected)

    {

        if (_filteredItems == null)

        {

            return;

        }



        // Walks the view rather than _items, so a filter on that view limits which items change;
        // each change fires OnItemPropertyChanged.
        foreach (ReportTemplateViewModel item in _filteredItems)

        {

            item.IsSelected = isSelected;

        }

    }



    private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
    {

        // Runs for any property change of any item, not only IsSelected.
        IsValid = HasSelectedItems();

    }



    private void CheckAllItems()

    {

        SetItems(true);

    }



    private void UncheckAllItems()

    {

        SetItems(false);

    }



    #endregion

}
