/*
 * Drives the wizard's first page: it loads the terminals that can be assigned to the binding and
 * prepares the data that later pages read from the shared wizard context. OnInit resets the page
 * to a loading state, then FillScopeTerminalsTree builds two scope trees on a background task.
 * Terminals already in the binding configuration go into the "active" tree and all others into the
 * "all" tree. Scopes left without children are then pruned, and the results are written into the
 * context. The retry command reruns OnInit, so a failed load can be started again from a clean
 * state.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Devices;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.Client.Terminals;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Terminals;

#endregion

namespace Scout.Plugins.Core.Client.Manager.Licensing.TerminalsLicense.BindingWizard
{
    public class TerminalsWelcomePageViewModel : WizardPageViewModelBase
    {
        #region Fields

        /// <summary>
        /// The context is shared with the other wizard pages; this page writes its tree, terminal
        /// and scope arrays.
        /// </summary>
        private readonly TerminalsWizardContext _context;
        private readonly CancellationTokenSource _cancellationSource;
        private readonly DelegateCommand _retryCommand;
        private string _busyTitle;
        private string _header;
        private string _comment;
        private Visibility _retryButtonVisibility;

        #endregion

        #region Init

        public TerminalsWelcomePageViewModel(TerminalsWizardContext context)
        {
            _context = context;
            _cancellationSource = new CancellationTokenSource();

            _header = String.Empty;
            _comment = String.Empty;
            _retryButtonVisibility = Visibility.Hidden;
            // Retry reruns OnInit, which resets the header, validity and retry visibility before
            // loading again.
            _retryCommand = new DelegateCommand(OnInit);

            RetryButtonVisibility = Visibility.Hidden;
            // The page reports busy from construction until a load started by OnInit finishes.
            IsBusy = true;
        }

        public string BusyTitle
        {
            get { return _busyTitle; }
            set
            {
                _busyTitle = value;
                RaisePropertyChanged("BusyTitle");
            }
        }

        public string Header
        {
            get { return _header; }
            set
            {
                // This setter and the other guarded ones below skip notification when the value is
                // unchanged; BusyTitle always notifies.
                if (_header == value)
                {
                    return;
                }

                _header = value;
                RaisePropertyChanged("Header");
            }
        }

        public string Comment
        {
            get { return _comment; }
            set
            {
                if (_comment == value)
                {
                    return;
                }

                _comment = value;
                RaisePropertyChanged("Comment");
            }
        }

        public Visibility RetryButtonVisibility
        {
            get { return _retryButtonVisibility; }
            set
            {
                if (_retryButtonVisibility == value)
                {
                    return;
                }

                _retryButtonVisibility = value;
                RaisePropertyChanged("RetryButtonVisibility");
            }
        }

        public DelegateCommand RetryCommand
        {
            get { return _retryCommand; }
        }

        #endregion

        #region Overrides

        public sealed override void OnInit()
        {
            BusyTitle = Resources.WizardBasic_busyTitle;
            Header = Resources.WizardBasic_objectsPreLoad;
            IsBusy = true;
            IsValid = false;
            RetryButtonVisibility = Visibility.Hidden;

            // Without a current session, the method stops busy without loading, and IsValid stays
            // false, so the page cannot be passed. An exception raised here sets the error header
            // but leaves the retry button hidden, unlike a failure inside the background task.
            try
            {
                if (ScoutServerConnection.Instance.CurrentSession == null)
                {
                    IsBusy = false;
                    return;
                }

                // The load is asynchronous, so OnInit returns before the trees exist; a null
                // context scope list is treated as empty.
                FillScopeTerminalsTree(_context.Scopes ?? new ScopeDto[0]);
            }
            catch (Exception ex)
            {
                IsValid = false;
                IsBusy = false;
                Header = Resources.WizardBasic_terminalsLoadError;
                LogManager.ExceptionLog.ErrorException(ex);
            }
        }

        public void FillScopeTerminalsTree(ScopeDto[] scopes)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    scopes = scopes ?? new ScopeDto[0];

                    // When the lookup returns null, the page becomes invalid and the scope and
                    // item arrays are emptied. The header keeps its loading text, and the other
                    // context arrays keep earlier values.
                    var terminals = TerminalsModel.Instance.GetLicenseAssignableTerminals(_context.BindingId,
                        TerminalLicenseFilter.All);

                    if (terminals == null)
                    {
                        IsValid = false;
                        _context.Scopes = new ScopeDto[0];
                        _context.AllItems = new CheckableTreeItem[0];
                        return;
                    }

                    // Each scope gets two separate nodes, one per dictionary keyed by ScopeId, so
                    // the all and active trees never share node instances.
                    var allCheckableTreeItems = new Dictionary<int, CheckableTreeItem>();
                    var allTerminalsCheckableTreeItems = new List<CheckableTreeItem>();

                    var activeCheckableTreeItems = new Dictionary<int, CheckableTreeItem>();
                    var activeTerminalsCheckableTreeItems = new List<CheckableTreeItem>();

                    // The dictionaries are used only as sets of device ids; addedTerminalsList
                    // keeps the sorted order for the context.
                    var addedTerminals = new Dictionary<DeviceId, DeviceId>();
                    var activeTerminals = new Dictionary<DeviceId, DeviceId>();
                    var addedTerminalsList = new List<DeviceId>();

                    if (_context.BindingConfiguration != null)
                    {
                        foreach (var terminalId in _context.BindingConfiguration.Terminals ?? new DeviceId[0])
                        {
                            addedTerminals[terminalId] = terminalId;
                        }
                    }

                    foreach (var scope in scopes)
                    {
                        if (scope == null)
                        {
                            continue;
                        }

                        // If a ScopeId appears twice, the later scope replaces the earlier node in
                        // both dictionaries.
                        allCheckableTreeItems[scope.ScopeId] = new CheckableTreeItem(scope.Name,
                            scope, false) { IsChecked = false, IsExpanded = false, IsEnabled = true };
                        activeCheckableTreeItems[scope.ScopeId] = new CheckableTreeItem(scope.Name,
                            scope, false) { IsChecked = false, IsExpanded = false, IsEnabled = true };
                    }

                    foreach (var scope in scopes)
                    {
                        if (scope == null)
                        {
                            continue;
                        }

                        CheckableTreeItem item;

                        // Root scopes with a null ParentId stay unattached. So do scopes whose
                        // parent is absent from the list, and they remain top-level in the
                        // dictionary.
                        if (scope.ParentId != null
                            && allCheckableTreeItems.TryGetValue(scope.ScopeId, out item))
                        {
                            CheckableTreeItem parent;

                            if (allCheckableTreeItems.TryGetValue(scope.ParentId.Value, out parent))
                            {
                                parent.Items.Add(item);

                                if (activeCheckableTreeItems.TryGetValue(scope.ScopeId, out item))
                                {
                                    if (activeCheckableTreeItems.TryGetValue(scope.ParentId.Value, out parent))
                                    {
                                        parent.Items.Add(item);
                                    }
                                }
                            }
                        }
                    }

                    // Sorting by SerialId makes the terminals appear in serial order under each
                    // scope and in the flat terminal lists.
                    foreach (var terminal in terminals.Where(terminal => terminal != null)
                        .OrderBy(terminal => terminal.DeviceId.SerialId))
                    {
                        if (terminal == null)
                        {
                            continue;
                        }
                        // For example, serial 1005 with type title "Reader" gives the label "1005
                        // [Reader]".
                        var treeItem = new CheckableTreeItem(
                            string.Format("{0} [{1}]", terminal.DeviceId.SerialId, DeviceTypeModel.Instance.GetDeviceTypeTitle(terminal.DeviceId.DeviceType)),
                            terminal, false) { IsChecked = false };

                        // A bound terminal goes to the active tree and the added-terminal lists,
                        // and any other terminal goes to the all tree. The same node is added
                        // under every scope in ScopesId that exists in the chosen tree. If none of
                        // its scopes exists there, it appears only in the flat terminal list.
                        bool isSelected = addedTerminals.ContainsKey(terminal.DeviceId);

                        if (isSelected)
                        {
                            activeTerminalsCheckableTreeItems.Add(treeItem);
                            addedTerminalsList.Add(terminal.DeviceId);
                            activeTerminals[terminal.DeviceId] = terminal.DeviceId;
                        }
                        else
                        {
                            allTerminalsCheckableTreeItems.Add(treeItem);
                        }

                        Dictionary<int, CheckableTreeItem> currentTreeItems =
                            (isSelected ? activeCheckableTreeItems : allCheckableTreeItems);

                        foreach (var scopeId in terminal.ScopesId ?? new int[0])
                        {
                            CheckableTreeItem scopeItem;

                            if (currentTreeItems.TryGetValue(scopeId, out scopeItem))
                            {
                                scopeItem.Items.Add(treeItem);
                            }
                        }
                    }

                    // Only for admins, configured ids that are not among the loaded assignable
                    // terminals are collected as wrong terminals; for other accounts the list
                    // stays empty.
                    var wrongTerminals = new List<DeviceId>();

                    var isAdmin = ScopesModel.Instance.CurrentAccountInfo?.IsAdmin ?? false;

                    if (isAdmin && _context.BindingConfiguration != null)
                    {
                        foreach (var terminalId in _context.BindingConfiguration.Terminals
                            ?? new DeviceId[0])
                        {
                            if (!activeTerminals.ContainsKey(terminalId))
                            {
                                wrongTerminals.Add(terminalId);
                            }
                        }
                    }

                    // Pruning returns every scope node that still has children, nested ones
                    // included, not only roots. Terminal nodes are never in these lists, so they
                    // are never removed.
                    var allItems = DeleteEmptyCheckableTreeItems(allCheckableTreeItems);
                    var selectedItems = DeleteEmptyCheckableTreeItems(activeCheckableTreeItems);

                    _context.AllItems = allItems.ToArray();
                    _context.AllTerminals = allTerminalsCheckableTreeItems.ToArray();

                    _context.SelectedItems = selectedItems.ToArray();
                    _context.SelectedTerminals = activeTerminalsCheckableTreeItems.ToArray();

                    _context.Scopes = scopes;


                    // Each ToArray call creates its own array, so changes to AddedTerminals on
                    // later pages leave InitiallyAddedTerminals as loaded.
                    _context.AddedTerminals = addedTerminalsList.ToArray();

                    _context.InitiallyAddedTerminals = addedTerminalsList.ToArray();

                    _context.WrongTerminals = wrongTerminals.ToArray();

                    // The success state is posted to the UI thread. The finally block clears
                    // IsBusy on the background thread, possibly before these assignments run.
                    ThreadExtensions.BeginInvokeInUiThread(() =>
                    {
                        IsValid = true;
                        Header = Resources.WizardBasic_terminalsAfterLoad;
                        Comment = Resources.WizardBasic_terminalsAfterLoadComment;
                    });
                }
                catch (Exception ex)
                {
                    // A failure during loading shows the retry button and the error header; IsBusy
                    // is still cleared in finally.
                    LogManager.ExceptionLog.ErrorException(ex);
                    IsValid = false;
                    Header = Resources.WizardBasic_terminalsLoadError;
                    RetryButtonVisibility = Visibility.Visible;
                }
                finally
                {
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Scope nodes are removed in repeated passes until a pass finds no empty node. For
        /// example, if scope A holds only an empty scope B and A is checked first: pass 1 keeps A
        /// (one child) and removes B from A; pass 2 removes A, now empty; pass 3 finds nothing and
        /// stops.
        /// </summary>
        private List<CheckableTreeItem> DeleteEmptyCheckableTreeItems(
            Dictionary<int, CheckableTreeItem> treeItems)
        {
            var items = new List<CheckableTreeItem>(treeItems.Count);

            foreach (var item in treeItems)
            {
                items.Add(item.Value);
            }

            bool hasEmptyItems;

            do
            {
                hasEmptyItems = false;
                var nonEmptyItems = new List<CheckableTreeItem>();

                foreach (var item in items)
                {
                    if (item == null)
                    {
                        continue;
                    }

                    if (item.Items.Count == 0)
                    {
                        // Parents is copied first, so removing the item from each parent's Items
                        // cannot disturb this loop if that removal also updates Parents.
                        foreach (var parent in item.Parents.ToArray())
                        {
                            if (parent != null)
                            {
                                parent.Items.Remove(item);
                            }
                        }

                        hasEmptyItems = true;
                    }
                    else
                    {
                        nonEmptyItems.Add(item);
                    }
                }

                // Removed nodes drop out of the next pass, so each pass only re-tests nodes that
                // were non-empty before.
                items = nonEmptyItems;
            }
            while (hasEmptyItems);

            return items;
        }

        /// <summary>
        /// Validate reflects the result of the last load: true only after a successful fill.
        /// </summary>
        public bool Validate()
        {
            return IsValid;
        }

        /// <summary>
        /// Leaving the page needs no extra work, because the load has already written its results
        /// into the context.
        /// </summary>
        public override bool ApplyPageChanges()
        {
            return true;
        }

        public override void Cancel()
        {
            _cancellationSource.Cancel();
        }

        #endregion
    }
}
