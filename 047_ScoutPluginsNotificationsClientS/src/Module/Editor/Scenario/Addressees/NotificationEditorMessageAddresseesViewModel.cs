/*
 * Backs a checkable addressee tree for a notification message editor. Init builds root nodes for
 * virtual addressees, addressee groups, employees grouped by driver group, and accounts, and
 * registers every leaf in an id-keyed dictionary. SetAddresseeSet then checks leaves from a saved
 * set and rebuilds the account branch, and GetAddresseeSet reads the checks back. Ids in a loaded
 * set that have no leaf are kept in the hidden lists, so a load followed by a save does not drop
 * them. Every change to selection or checks ends in Validate, which updates the validity state and
 * re-queries both commands.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.Drivers;
using Scout.Plugins.Core.Notifications.Api.v0.Addressees;
using Scout.Plugins.Notifications.Client.Studio.Properties;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor.Scenario.Addressees;

public class NotificationEditorMessageAddresseesViewModel : ViewModelBase
{
    /// <summary>
    /// Placeholder text for the tree's filter box, taken from the localized resources.
    /// </summary>
    public string SearchEmptyText => Resources.NotificationEditor_MessagesPage_FilterAddresseeEmptyText;

    private ObservableCollection<CheckableTreeItem> _items;

    /// <summary>
    /// Replaced as a whole by Init. SetAddresseeSet and the virtual addressee commands then edit
    /// this same collection in place, so callers bound to it see those root changes.
    /// </summary>
    public ObservableCollection<CheckableTreeItem> Items
    {
        set
        {
            _items = value;
            RaisePropertyChanged();
        }
        get => _items;
    }

    private CheckableTreeItem _selectedItem;

    /// <summary>
    /// Validate runs here mainly so RemoveVirtualAddresseeCommand re-queries
    /// CanRemoveVirtualAddressee, which depends on the selected item.
    /// </summary>
    public CheckableTreeItem SelectedItem
    {
        get => _selectedItem;
        set
        {
            _selectedItem = value;
            Validate();
            RaisePropertyChanged();
        }
    }

    private CheckableTreeItem[] _selectedItems;

    public CheckableTreeItem[] SelectedItems
    {
        set
        {
            _selectedItems = value;
            Validate();
            RaisePropertyChanged();
        }

        get => _selectedItems;
    }
        
    /// <summary>
    /// The constructor normalises these four inputs to non-null values, so Init can read their
    /// Count without a null check.
    /// </summary>
    private readonly IReadOnlyList<NotificationAddresseeGroupPreviewDto> _initialAddresseeGroups;
    private readonly IReadOnlyList<DriversGroupViewModel> _initialEmployeeGroups;
    private readonly IReadOnlyList<NotificationEditorVirtualAddressee> _initialVirtualAddressees;
    private readonly NotificationAccountViewModel _currentAccount;
    private readonly IReadOnlyDictionary<int, NotificationAccountViewModel> _initialAccounts;
    /// <summary>
    /// When false, Validate accepts any selection, including one where nothing is checked.
    /// </summary>
    private readonly bool _requiredAtLeastOneSelected;
        
    /// <summary>
    /// Leaf items keyed by group id, employee (driver) id and account id. GetAddresseeSet,
    /// SetAddresseeSet and Validate read checks only through these dictionaries, not by walking the
    /// tree.
    /// </summary>
    private readonly Dictionary<int, CheckableTreeItem> _addresseeGroupItems;
    private readonly Dictionary<int, CheckableTreeItem> _employeeItems;
    private readonly Dictionary<int, CheckableTreeItem> _accountItems;
        
    /// <summary>
    /// Ids from the last set passed to SetAddresseeSet that had no matching leaf. GetAddresseeSet
    /// puts them back into its result, so ids the tree cannot show stay selected.
    /// </summary>
    private IReadOnlyList<int> _hiddenGroupIds;
    private IReadOnlyList<int> _hiddenEmployeeIds;
    private IReadOnlyList<int> _hiddenAccountIds;
        
    /// <summary>
    /// Replaced on each SetAddresseeSet call. The virtual addressee root is null whenever no
    /// virtual addressee exists, and AddVirtualAddresssee re-creates it on demand.
    /// </summary>
    private CheckableTreeItem _accountGroupRoot;
    private CheckableTreeItem _virtualAddresseeRoot;
    private readonly Dictionary<Guid, CheckableTreeItem> _virtualAddresseeItems;
    private readonly Dictionary<Guid, NotificationEditorVirtualAddressee> _virtualAddressees;
        
    public NotificationEditorMessageAddresseesViewModel(IReadOnlyList<NotificationAddresseeGroupPreviewDto> initialAddresseeGroups, IReadOnlyList<DriversGroupViewModel> initialEmployeeGroups,
        NotificationAccountViewModel currentAccount, IReadOnlyList<NotificationAccountViewModel> accounts, IReadOnlyList<NotificationEditorVirtualAddressee> initialVirtualAddressees,
        bool requiredAtLeastOneSelected)
    {
        // Groups with a null Name are dropped and the rest are sorted by Name, which sets the
        // order of group leaves in Init. A null list becomes an empty array.
        _initialAddresseeGroups = new ReadOnlyList<NotificationAddresseeGroupPreviewDto>((initialAddresseeGroups?.Where(x => x?.Name != null).OrderBy(x => x.Name).ToArray() ?? null) ?? new NotificationAddresseeGroupPreviewDto[0]);
        _currentAccount = currentAccount;
        if (accounts != null)
        {
            var accountDictionary = new Dictionary<int, NotificationAccountViewModel>(accounts.Count);
            foreach (var account in accounts)
            {
                if (account != null)
                {
                    // If two accounts share an AccountId, the later one wins. Null entries are
                    // skipped.
                    accountDictionary[account.AccountId] = account;
                }
            }
            _initialAccounts = new ReadOnlyDictionary<int, NotificationAccountViewModel>(accountDictionary);
        }
        else
        {
            _initialAccounts = new ReadOnlyDictionary<int, NotificationAccountViewModel>(new Dictionary<int, NotificationAccountViewModel>());
        }
        _initialEmployeeGroups = initialEmployeeGroups ?? new ReadOnlyList<DriversGroupViewModel>();
        _initialVirtualAddressees = initialVirtualAddressees ?? new ReadOnlyList<NotificationEditorVirtualAddressee>();
        _requiredAtLeastOneSelected = requiredAtLeastOneSelected;
        _addresseeGroupItems = new Dictionary<int, CheckableTreeItem>();
        _employeeItems = new Dictionary<int, CheckableTreeItem>();
        _accountItems = new Dictionary<int, CheckableTreeItem>();
        _virtualAddressees = new Dictionary<Guid, NotificationEditorVirtualAddressee>();
        _virtualAddresseeItems = new Dictionary<Guid, CheckableTreeItem>();
        AddVirtualAddresseeCommand = new DelegateCommand(AddVirtualAddresssee);
        RemoveVirtualAddresseeCommand = new DelegateCommand(RemoveVirtualAddressee, CanRemoveVirtualAddressee);
    }

    /// <summary>
    /// Runs when nothing is required and always ends valid. Otherwise it looks for any checked leaf
    /// in this order: virtual addressees, groups, employees, accounts. It stops at the first hit.
    /// Hidden ids do not count, so a loaded set whose ids are all hidden fails validation.
    /// </summary>
    private void Validate()
    {
        var addresseeSelectionValid = true;
        if (_requiredAtLeastOneSelected)
        {
            addresseeSelectionValid = false;
            foreach (var virtualAddresseeIdAndItem in _virtualAddresseeItems)
            {
                if (virtualAddresseeIdAndItem.Value?.IsChecked == true)
                {
                    addresseeSelectionValid = true;
                    break;
                }
            }
            var groupDictionary = _addresseeGroupItems;
            if (!addresseeSelectionValid)
            {
                foreach (var groupIdAndItem in groupDictionary)
                {
                    if (groupIdAndItem.Value?.IsChecked == true)
                    {
                        addresseeSelectionValid = true;
                        break;
                    }
                }
            }

            var employeeDictionary = _employeeItems;
            if (!addresseeSelectionValid)
            {
                foreach (var employeeIdAndItem in employeeDictionary)
                {
                    if (employeeIdAndItem.Value?.IsChecked == true)
                    {
                        addresseeSelectionValid = true;
                        break;
                    }
                }
            }

            var accountDictionary = _accountItems;
            if (!addresseeSelectionValid)
            {
                foreach (var accountIdAndItem in accountDictionary)
                {
                    if (accountIdAndItem.Value?.IsChecked == true)
                    {
                        addresseeSelectionValid = true;
                        break;
                    }
                }
            }
        }

        // An empty validation text pairs with IsValid true, and the "no addressees" error text
        // pairs with IsValid false.
        ValidationText = addresseeSelectionValid ? string.Empty : Resources.NotificationEditor_MessagesPage_NoAddresseesError;
        IsValid = addresseeSelectionValid;
        // Both commands re-evaluate their CanExecute on every validation, so each change to
        // selection or checks refreshes the remove button.
        AddVirtualAddresseeCommand.RaiseCanExecuteChanged();
        RemoveVirtualAddresseeCommand.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Hidden ids come first, then checked leaves in dictionary order. Example: a loaded set has
    /// groups {1,5} and the tree holds groups 1 and 2, so 5 is hidden. The user unchecks 1 and
    /// checks 2, and the result is [5,2]. Virtual addressees have no hidden list, so only checked
    /// ones are returned.
    /// </summary>
    public NotificationEditorAddresseeSet GetAddresseeSet()
    {
        var addresseeGroupDictionary = _addresseeGroupItems;
        var selectedGroups = new List<int>(addresseeGroupDictionary.Count);
        if (_hiddenGroupIds != null)
        {
            selectedGroups.AddRange(_hiddenGroupIds);
        }

        foreach (var groupIdAndItem in addresseeGroupDictionary)
        {
            if (groupIdAndItem.Value?.IsChecked == true)
            {
                selectedGroups.Add(groupIdAndItem.Key);
            }
        }

        var employeeDictionary = _employeeItems;
        var selectedEmployees = new List<int>(employeeDictionary.Count);
        if (_hiddenEmployeeIds != null)
        {
            selectedEmployees.AddRange(_hiddenEmployeeIds);
        }

        foreach (var employeeIdAndItem in employeeDictionary)
        {
            if (employeeIdAndItem.Value?.IsChecked == true)
            {
                selectedEmployees.Add(employeeIdAndItem.Key);
            }
        }

        var accountDictionary = _accountItems;
        var selectedAccounts = new List<int>(accountDictionary.Count);
        if (_hiddenAccountIds != null)
        {
            selectedAccounts.AddRange(_hiddenAccountIds);
        }

        foreach (var accountIdAndItem in accountDictionary)
        {
            if (accountIdAndItem.Value?.IsChecked == true)
            {
                selectedAccounts.Add(accountIdAndItem.Key);
            }
        }
            
        var virtualAddresseeDictionary = _virtualAddresseeItems;
        var selectedVirtualAddressees = new HashSet<Guid>();
        foreach (var virtualAddresseeIdAndItem in virtualAddresseeDictionary)
        {
            if (virtualAddresseeIdAndItem.Value?.IsChecked == true)
            {
                selectedVirtualAddressees.Add(virtualAddresseeIdAndItem.Key);
            }
        }

        return new NotificationEditorAddresseeSet(new ReadOnlyList<int>(selectedGroups), new ReadOnlyList<int>(selectedEmployees), new ReadOnlyList<int>(selectedAccounts), new ReadOnlySet<Guid>(selectedVirtualAddressees));
    }

    /// <summary>
    /// Returns every known virtual addressee, checked or not, because only the checks are recorded
    /// in the addressee set. Entries removed with RemoveVirtualAddressee are no longer here.
    /// </summary>
    public IReadOnlyList<NotificationEditorVirtualAddressee> GetVirtualAdressees()
    {
        var virtualAddressees = _virtualAddressees;
        var selectedVirtualAddressees = new List<NotificationEditorVirtualAddressee>(virtualAddressees.Count);
        foreach (var virtualAdresseeIdAndItem in virtualAddressees)
        {
            selectedVirtualAddressees.Add(virtualAdresseeIdAndItem.Value);
        }

        return new ReadOnlyList<NotificationEditorVirtualAddressee>(selectedVirtualAddressees);
    }

    /// <summary>
    /// Needs Init to have run first. Any id without a leaf in the group or employee dictionaries is
    /// treated as hidden, so calling this earlier would mark every id hidden. A null set unchecks
    /// every group, employee and virtual addressee, and leaves only the current account checked.
    /// </summary>
    public void SetAddresseeSet(NotificationEditorAddresseeSet addresseeSet)
    {
        var addresseeGroups = new HashSet<int>(addresseeSet?.AddresseeGroupIds ?? new ReadOnlyList<int>());
        var initAddresseeGroups = new List<int>(_addresseeGroupItems.Count);
        foreach (var groupIdAndItem in _addresseeGroupItems)
        {
            initAddresseeGroups.Add(groupIdAndItem.Key);
            var groupIsSelected = addresseeGroups.Contains(groupIdAndItem.Key);
            if (groupIdAndItem.Value != null)
            {
                groupIdAndItem.Value.IsChecked = groupIsSelected;
            }
        }

        // Whatever remains after removing ids that have leaves has no leaf and becomes the hidden
        // group list.
        addresseeGroups.ExceptWith(initAddresseeGroups);
        _hiddenGroupIds = new ReadOnlyList<int>(new List<int>(addresseeGroups));
            
        var employees = new HashSet<int>(addresseeSet?.EmployeeIds ?? new ReadOnlyList<int>());
        var initEmployees = new List<int>(_employeeItems.Count);
        foreach (var employeeIdAndItem in _employeeItems)
        {
            initEmployees.Add(employeeIdAndItem.Key);
            var employeeIsSelected = employees.Contains(employeeIdAndItem.Key);
            if (employeeIdAndItem.Value != null)
            {
                employeeIdAndItem.Value.IsChecked = employeeIsSelected;
            }
        }

        employees.ExceptWith(initEmployees);
        _hiddenEmployeeIds = new ReadOnlyList<int>(new List<int>(employees));
            
        // The account branch is rebuilt from scratch on every call, because which accounts appear
        // depends on the set. The old root is removed first so the branch is not shown twice.
        var root = _accountGroupRoot;
        if (root != null)
        {
            Items?.Remove(root);
        }

        var currentAccountId = _currentAccount?.AccountId;

        var currentAccountAlreadyAdded = false;

        var accountRootItems = new List<CheckableTreeItem>();

        _accountItems.Clear();
        root = new CheckableTreeItem(Resources.NotificationEditor_MessagesPage_AccountRootTitle);
        if (_currentAccount != null)
        {
            // The current account is always the first leaf, so the unchecking step below can find
            // it at index 0.
            var item = new CheckableTreeItem(_currentAccount.DisplayText, _currentAccount.AccountId);
            accountRootItems.Add(item);
            root.Items?.Add(item);
            _accountItems[_currentAccount.AccountId] = item;
        }
        var hiddenAccountIds = new List<int>();
        if (addresseeSet?.AccountIds != null)
        {
            foreach (var accountId in addresseeSet.AccountIds)
            {
                // The current account already has a leaf. Its presence in the set is only recorded
                // so that its leaf stays checked.
                if (currentAccountId == accountId)
                {
                    currentAccountAlreadyAdded = true;
                    continue;
                }
                NotificationAccountViewModel accountViewModel;
                // Accounts missing from the constructor's list, or mapped to null there, cannot be
                // shown and are kept only as hidden ids.
                if (!_initialAccounts.TryGetValue(accountId, out accountViewModel) || accountViewModel == null)
                {
                    hiddenAccountIds.Add(accountId);
                    continue;
                }
                var item = new CheckableTreeItem(accountViewModel.DisplayText, accountId);
                root.Items?.Add(item);
                accountRootItems.Add(item);
                _accountItems[accountId] = item;
            }
        }
        _hiddenAccountIds = new ReadOnlyList<int>(hiddenAccountIds);
        // Every account leaf starts checked, since all leaves other than the current account came
        // from the set itself.
        foreach (var item in accountRootItems)
        {
            item.IsChecked = true;
        }
        // The current account's leaf is unchecked only when a set was given and did not list it.
        // Example: current account 7 and set accounts [3,9], with 3 known and 9 unknown. Leaves 7
        // and 3 are built, 9 becomes hidden, 3 stays checked and 7 is unchecked. With a null set,
        // 7 stays checked.
        if (addresseeSet != null && _currentAccount != null && !currentAccountAlreadyAdded && accountRootItems.Count > 0 && accountRootItems[0] != null)
        {
            accountRootItems[0].IsChecked = false;
        }
            
        // The new root goes back at the end of the collection, so the accounts branch remains the
        // last root after a reload.
        Items?.Add(root);
        _accountGroupRoot = root;
            
        // Virtual addressees were all checked by Init. Here they are reset to match the set's ids,
        // so any not listed end up unchecked.
        var virtualAddresseeIds = addresseeSet?.VirtualAddresseeIds ?? new ReadOnlySet<Guid>();
        foreach (var adresseeAndItem in _virtualAddresseeItems)
        {
            var addresseeIsSelected = virtualAddresseeIds.Contains(adresseeAndItem.Key);
            adresseeAndItem.Value.IsChecked = addresseeIsSelected;
        }
            
        Validate();
    }

    /// <summary>
    /// Clears the group and virtual addressee dictionaries and rebuilds every root, but leaves the
    /// account branch empty until SetAddresseeSet fills it. IsValid is cleared first, and the
    /// Validate call at the end decides the real value.
    /// </summary>
    public void Init()
    {
        IsValid = false;

        var rootItems = new List<CheckableTreeItem>();
        _addresseeGroupItems.Clear();
        _virtualAddressees.Clear();
        _virtualAddresseeItems.Clear();

        //Virtual addressees
        var initVirtualAddressees = _initialVirtualAddressees;
        // The virtual root exists only when there is at least one initial virtual addressee. If
        // there are none, _virtualAddresseeRoot keeps its earlier value, and AddVirtualAddresssee
        // creates the root later.
        if (initVirtualAddressees.Count > 0)
        {
            var virtualAddresseeRoot = new CheckableTreeItem(Resources.NotificationEditor_MessagesPage_VirtualAddresseeRootTitle);
            _virtualAddresseeRoot = virtualAddresseeRoot;
            foreach (var virtualAddressee in initVirtualAddressees)
            {
                if (virtualAddressee != null)
                {
                    var addresseeItem = CreateVirtualAddresseeItem(virtualAddressee);
                    _virtualAddressees[virtualAddressee.Id] = virtualAddressee;
                    _virtualAddresseeItems[virtualAddressee.Id] = addresseeItem;
                    virtualAddresseeRoot.Items?.Add(addresseeItem);
                }
            }

            virtualAddresseeRoot.IsExpanded = true;
            rootItems.Add(virtualAddresseeRoot);
            if (virtualAddresseeRoot.Items != null)
            {
                // Each initial virtual addressee starts checked. A later SetAddresseeSet call
                // narrows this to the ids in its set.
                foreach (var addressee in virtualAddresseeRoot.Items)
                {
                    addressee.IsChecked = true;
                }
            }
        }

        //Groups
        var initGroups = _initialAddresseeGroups;
        if (initGroups.Count > 0)
        {
            var groupRoot = new CheckableTreeItem(Resources.NotificationEditor_MessagesPage_AddresseeRootTitle);
            foreach (var group in initGroups)
            {
                if (group != null)
                {
                    var groupItem = new CheckableTreeItem(group.Name, group.Id);
                    _addresseeGroupItems[group.Id] = groupItem;
                    groupRoot.Items?.Add(groupItem);
                }
            }
            groupRoot.IsExpanded = true;
            rootItems.Add(groupRoot);
        }

        //Employees
        var initEmployees = _initialEmployeeGroups;
        // Employee groups with no drivers get no node. Each driver leaf is keyed by driver id, so
        // a driver listed in two groups gets two leaves, and only the later one is tracked in the
        // dictionary.
        if (initEmployees.Count > 0)
        {
            var employeeRoot = new CheckableTreeItem(Resources.NotificationEditor_MessagesPage_EmployeeRootTitle);
            foreach (var employeeGroup in initEmployees)
            {
                if (employeeGroup?.Drivers == null || employeeGroup.Drivers.Count == 0)
                {
                    continue;
                }

                var groupRoot = new CheckableTreeItem(employeeGroup.Name);
                foreach (var driver in employeeGroup.Drivers)
                {
                    if (driver != null)
                    {
                        var driverItem = new CheckableTreeItem(driver.Name, driver.Id);
                        groupRoot.Items?.Add(driverItem);
                        _employeeItems[driver.Id] = driverItem;
                    }
                }
                employeeRoot.Items?.Add(groupRoot);
            }
            // The employee branch starts collapsed, while the virtual addressee and group branches
            // start expanded.
            employeeRoot.IsExpanded = false;
            rootItems.Add(employeeRoot);
        }

        // An empty placeholder for the account branch. Keeping it in _accountGroupRoot lets
        // SetAddresseeSet remove it and swap in the populated branch.
        var accountRoot = new CheckableTreeItem(Resources.NotificationEditor_MessagesPage_AccountRootTitle);
        _accountGroupRoot = accountRoot;
        rootItems.Add(accountRoot);

        Items = new ObservableCollection<CheckableTreeItem>(rootItems);

        //Check selection
        Validate();
    }

    #region Virtual addresee

    public DelegateCommand AddVirtualAddresseeCommand { get; }
    public DelegateCommand RemoveVirtualAddresseeCommand { get; }

    /// <summary>
    /// True only when the selected item has the virtual addressee root among its Parents. Group,
    /// employee and account leaves, and the root itself, cannot be removed.
    /// </summary>
    private bool CanRemoveVirtualAddressee()
    {
        var selectedItem = SelectedItem;
        if (selectedItem?.Parents == null)
        {
            return false;
        }

        foreach (var parent in selectedItem.Parents)
        {
            if (parent == _virtualAddresseeRoot)
            {
                return true;
            }
        }

        return false;
    }

    private void RemoveVirtualAddressee()
    {
        var selectedItem = SelectedItem;
        // Only leaves built by CreateVirtualAddresseeItem carry a virtual addressee as Data. Any
        // other selection makes this a no-op.
        var selectedAddressee = selectedItem?.Data as NotificationEditorVirtualAddressee;
        if (selectedAddressee == null)
        {
            return;
        }

        var selectedAddresseeId = selectedAddressee.Id;
        if (_virtualAddressees.ContainsKey(selectedAddresseeId))
        {
            _virtualAddressees.Remove(selectedAddresseeId);
        }
        if (_virtualAddresseeItems.ContainsKey(selectedAddresseeId))
        {
            _virtualAddresseeItems.Remove(selectedAddresseeId);
        }
        var virtualAddresseeRoot = _virtualAddresseeRoot;
        if (virtualAddresseeRoot?.Items != null)
        {
            // The leaf is unchecked before it leaves the tree.
            selectedItem.IsChecked = false;
            virtualAddresseeRoot.Items.Remove(selectedItem);
            // The virtual addressee root is dropped when its last leaf goes, and the null field
            // tells AddVirtualAddresssee to build a new one.
            if (virtualAddresseeRoot.Items.Count == 0)
            {
                Items?.Remove(virtualAddresseeRoot);
                _virtualAddresseeRoot = null;
            }
        }

        Validate();
    }

    private void AddVirtualAddresssee()
    {
        // The dialog starts with empty name, mail and phone fields. Nothing changes unless the
        // dialog returns true.
        var createDialogViewModel = new NotificationEditorVirtualAddresseeViewModel(string.Empty, string.Empty, string.Empty);
        DialogHelper.ShowWindow(new NotificationEditorVirtualAddresseeView { ViewModel = createDialogViewModel }, createDialogViewModel, (dialogResult) =>
        {
            if (dialogResult != true)
            {
                return;
            }

            // Each new addressee gets a fresh Guid, which keys both virtual addressee dictionaries
            // and ends up in the set returned by GetAddresseeSet.
            var virtualAddressee = new NotificationEditorVirtualAddressee(Guid.NewGuid(), createDialogViewModel.Name, createDialogViewModel.GetMailAddress(), createDialogViewModel.PhoneNumber);
            _virtualAddressees[virtualAddressee.Id] = virtualAddressee;
            var virtualAddresseeItem = CreateVirtualAddresseeItem(virtualAddressee);
            _virtualAddresseeItems[virtualAddressee.Id] = virtualAddresseeItem;
            var virtualAddresseeRoot = _virtualAddresseeRoot;
            if (virtualAddresseeRoot == null)
            {
                virtualAddresseeRoot = new CheckableTreeItem(Resources.NotificationEditor_MessagesPage_VirtualAddresseeRootTitle);
                virtualAddresseeRoot.Items?.Add(virtualAddresseeItem);
                virtualAddresseeRoot.IsExpanded = true;
                _virtualAddresseeRoot = virtualAddresseeRoot;
                // A re-created root goes to index 0, the same position Init gives it, and opens
                // expanded with the new leaf already inside.
                Items?.Insert(0, virtualAddresseeRoot);
            }
            else
            {
                virtualAddresseeRoot.Items?.Add(virtualAddresseeItem);
            }

            if (virtualAddresseeItem != null)
            {
                // A newly added addressee starts checked, so the Validate call below can clear a
                // "no addressees" error.
                virtualAddresseeItem.IsChecked = true;
            }

            Validate();
        });
    }

    /// <summary>
    /// Builds the leaf title from the name, the mail and the phone number, and stores the addressee
    /// itself as Data. Mail takes precedence over phone. Examples: name "Ann" with an empty mail
    /// and phone "555" gives "Ann (555)". An empty name with an empty mail and phone "555" gives
    /// "555". A name alone gives just the name.
    /// </summary>
    private CheckableTreeItem CreateVirtualAddresseeItem(NotificationEditorVirtualAddressee virtualAddressee)
    {
        if (virtualAddressee == null)
        {
            return null;
        }

        var itemTitleLeft = virtualAddressee.Name;
        var itemTitleRight = string.Empty;
        if (string.IsNullOrEmpty(itemTitleLeft))
        {
            itemTitleLeft = !string.IsNullOrEmpty(virtualAddressee.Email) ? virtualAddressee.Email : virtualAddressee.PhoneNumber;
        }
        else
        {
            itemTitleRight = !string.IsNullOrEmpty(virtualAddressee.Email) ? virtualAddressee.Email : virtualAddressee.PhoneNumber;
        }

        // Brackets are added only when there is a right-hand part, so a nameless addressee shows a
        // single value with no empty "()".
        var itemTitle = !string.IsNullOrEmpty(itemTitleRight) ? $"{itemTitleLeft ?? string.Empty} ({itemTitleRight ?? string.Empty})" : itemTitleLeft ?? string.Empty;
        var itemData = virtualAddressee;
        return new CheckableTreeItem(itemTitle, itemData);
    }

    #endregion
}
