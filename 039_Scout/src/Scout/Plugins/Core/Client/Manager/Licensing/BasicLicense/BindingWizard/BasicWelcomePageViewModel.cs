/*
 * The first page of the basic license binding wizard, which loads the terminals that can be
 * assigned to a license binding and builds the selection trees for the later pages. OnInit, which
 * the retry command also runs, first resets the page to a loading state. It then hands the scopes
 * to FillScopeUnitsTree, which does the work on a background task. That task builds two parallel
 * scope trees: one of terminals not yet bound and one of terminals already in the binding
 * configuration. It prunes empty scope branches with GetTerminalsInSubTrees and stores every
 * result in the shared BasicWizardContext, where the other wizard pages read them.
 */
namespace Scout.Plugins.Core.Client.Manager.Licensing.BasicLicense.BindingWizard
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;

    using Scout.CoreLicenses.Infrastructure.BasicLicense;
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

    /// <summary>
    /// Class BasicWelcomePageViewModel.
    /// </summary>
    public class BasicWelcomePageViewModel : WizardPageViewModelBase
    {
        #region Fields
        /// <summary>
        /// The _context
        /// </summary>
        private readonly BasicWizardContext _context;

        /// <summary>
        /// The _cancellation token source
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// The _busy title
        /// </summary>
        private string _busyTitle;

        /// <summary>
        /// The _header
        /// </summary>
        private string _header;

        /// <summary>
        /// The comment
        /// </summary>
        private string _comment;

        /// <summary>
        /// The _retry button visibility
        /// </summary>
        private Visibility _retryButtonVisibility;

        /// <summary>
        /// The _retry command
        /// </summary>
        private DelegateCommand _retryCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicWelcomePageViewModel"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public BasicWelcomePageViewModel(BasicWizardContext context)
        {
            this._cancellationTokenSource = new CancellationTokenSource();

            // The header starts with the preload text so the page reads as loading even before
            // OnInit sets the same text again.
            this._header = Resources.WizardBasic_terminalsPreLoad;

            this._comment = string.Empty;

            this._retryButtonVisibility = Visibility.Hidden;

            this._context = context;

            // Retry reruns the whole OnInit sequence, so each retry resets the header, validity
            // and button visibility before loading again.
            this.RetryCommand = new DelegateCommand(this.OnInit);

            this.RetryButtonVisibility = Visibility.Hidden;

            // The page starts busy and stays busy until OnInit returns early for lack of a session
            // or the background load's finally block clears IsBusy.
            this.IsBusy = true;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the busy title.
        /// </summary>
        public string BusyTitle
        {
            get
            {
                return this._busyTitle;
            }

            set
            {
                // Unlike the other setters, this one raises the change notification on every
                // assignment, even when the value is unchanged.
                this._busyTitle = value;
                this.RaisePropertyChanged("BusyTitle");
            }
        }

        /// <summary>
        /// Gets or sets the header.
        /// </summary>
        /// <value>The header.</value>
        public string Header
        {
            get
            {
                return this._header;
            }

            set
            {
                // Strings compare by value here, so assigning the same text again raises no
                // notification.
                if (this._header == value)
                {
                    return;
                }

                this._header = value;
                this.RaisePropertyChanged("Header");
            }
        }
        
        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        /// <value>The comment.</value>
        public string Comment
        {
            get
            {
                return this._comment;
            }

            set
            {
                if (this._comment == value)
                {
                    return;
                }

                this._comment = value;
                this.RaisePropertyChanged("Comment");
            }
        }

        /// <summary>
        /// Gets or sets value indicating that retry button is visible
        /// </summary>
        public Visibility RetryButtonVisibility
        {
            get
            {
                return this._retryButtonVisibility;
            }

            set
            {
                if (this._retryButtonVisibility == value)
                {
                    return;
                }

                this._retryButtonVisibility = value;
                this.RaisePropertyChanged("RetryButtonVisibility");
            }
        }
        #endregion

        #region Public Commands

        /// <summary>
        /// Command restarting initialization (in case of load error)
        /// </summary>
        public DelegateCommand RetryCommand
        {
            get
            {
                return this._retryCommand;
            }
            private set
            {
                this._retryCommand = value;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public sealed override void OnInit()
        {
            // Every call, including a retry, restores the loading state first, so an earlier error
            // header and visible retry button are cleared before the new load.
            this.BusyTitle = Resources.WizardBasic_busyTitle;
            this.Header = Resources.WizardBasic_terminalsPreLoad;
            this.IsBusy = true;
            this.IsValid = false;
            this.RetryButtonVisibility = Visibility.Hidden;

            try
            {
                // Without a session nothing is loaded: the page stops being busy but stays
                // invalid, keeps the preload header and leaves the retry button hidden.
                if (ScoutServerConnection.Instance.CurrentSession == null)
                {
                    this.IsBusy = false;
                    return;
                }
                // FillScopeUnitsTree only schedules a task and returns at once, so the catch below
                // sees only failures that happen before or during scheduling; failures inside the
                // load are handled by the task's own catch.
                this.FillScopeUnitsTree(this._context.Scopes ?? new ScopeDto[0]);
            }
            catch (Exception exc)
            {
                // This handler shows the error header but leaves the retry button hidden, whereas
                // the background handler makes it visible.
                this.IsValid = false;
                this.IsBusy = false;
                this.Header = Resources.WizardBasic_terminalsLoadError;
                LogManager.ExceptionLog.ErrorException(exc);
            }
        }

        /// <summary>
        /// Fills the scope units tree.
        /// Runs on a background thread.
        /// </summary>
        public void FillScopeUnitsTree(ScopeDto[] scopes)
        {
            // The load runs on a thread-pool task and this method returns before the trees exist,
            // so callers must not read the context fields until the task has finished.
            Task.Factory.StartNew(
                () =>
                {
                    try
                    {
                        // A null scope array becomes empty; with no scopes, no scope nodes exist,
                        // terminals attach to nothing, and AllItems and SelectedItems end up
                        // empty.
                        scopes = scopes ?? new ScopeDto[0];

                        // all selectable terminals:
                        TerminalPreviewDto[] terminals = TerminalsModel.Instance.GetLicenseAssignableTerminals(
                            this._context.BindingId,
                            TerminalLicenseFilter.Binding);
                        
                        // A null terminal list counts as nothing to show: the context gets empty
                        // scopes and items and the page stays invalid, while finally still clears
                        // IsBusy, the header keeps its preload text and no retry button appears.
                        if (terminals == null)
                        {
                            this.IsValid = false;
                            this._context.Scopes = new ScopeDto[0];
                            this._context.AllItems = new CheckableTreeItem[0];
                            return;
                        }

                        // Keyed by ScopeId, this map holds the scope nodes of the tree for
                        // terminals not yet bound; allTargetItems below holds a separate node per
                        // scope for the already-bound terminals, so the two trees share no scope
                        // nodes.
                        Dictionary<int, CheckableTreeItem> allTreeItems =
                            new Dictionary<int, CheckableTreeItem>();

                        List<CheckableTreeItem> allTerminals = new List<CheckableTreeItem>();

                        Dictionary<int, CheckableTreeItem> allTargetItems =
                            new Dictionary<int, CheckableTreeItem>();

                        List<CheckableTreeItem> initiallyAssignedTerminals = new List<CheckableTreeItem>();

                        // These dictionaries serve as sets with key equal to value, so assigning
                        // through the indexer makes duplicate DeviceIds harmless.
                        Dictionary<DeviceId, DeviceId> initiallyAssignedTerminalsIds = new Dictionary<DeviceId, DeviceId>();

                        Dictionary<DeviceId, DeviceId> currentAssignedTerminalsIds = new Dictionary<DeviceId, DeviceId>();

                        List<DeviceId> assignedTerminalsIdsAlreadyBondedToOtherLicenses = new List<DeviceId>();

                        BasicLicenseBindingConfiguration bindingConfiguration = this._context.BindingConfiguration;

                        if (bindingConfiguration != null)
                        {
                            // A null Terminals array is treated as an empty binding, so every
                            // loaded terminal is treated as available.
                            foreach (DeviceId deviceId in bindingConfiguration.Terminals ?? new DeviceId[0])
                            {
                                initiallyAssignedTerminalsIds[deviceId] = deviceId;
                            }
                        }

                        // generating scope tree
                        foreach (ScopeDto scopeDto in scopes)
                        {
                            if (scopeDto != null)
                            {
                                // If two scopes share a ScopeId, the later one replaces the
                                // earlier node in both maps.
                                allTreeItems[scopeDto.ScopeId] = new CheckableTreeItem(scopeDto.Name, scopeDto, false)
                                {
                                    IsChecked = false,
                                    IsExpanded = false,
                                    IsEnabled = true
                                };

                                allTargetItems[scopeDto.ScopeId] = new CheckableTreeItem(scopeDto.Name, scopeDto, false)
                                {
                                    IsChecked = false,
                                    IsExpanded = false,
                                    IsEnabled = true
                                };
                            }
                        }

                        // A second pass is needed because a child can come before its parent in
                        // the array, so every node must exist before any linking. With scopes 1
                        // (no parent), 2 (parent 1) and 3 (parent 9, not loaded), node 2 goes
                        // under node 1 in both trees and node 3 stays unattached.
                        foreach (ScopeDto scopeDto in scopes)
                        {
                            if (scopeDto != null)
                            {
                                CheckableTreeItem treeItem;
                                if (scopeDto.ParentId.HasValue && allTreeItems.TryGetValue(scopeDto.ScopeId, out treeItem))
                                {
                                    CheckableTreeItem parentScopeTreeItem;
                                    if (allTreeItems.TryGetValue(scopeDto.ParentId.Value, out parentScopeTreeItem))
                                    {
                                        parentScopeTreeItem.Items.Add(treeItem);

                                        // the same tree also for available scopes
                                        if (allTargetItems.TryGetValue(scopeDto.ScopeId, out treeItem))
                                        {
                                            if (allTargetItems.TryGetValue(scopeDto.ParentId.Value, out parentScopeTreeItem))
                                            {
                                                parentScopeTreeItem.Items.Add(treeItem);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // generating treeview terminals
                        foreach (TerminalPreviewDto terminal in terminals.Where(terminal => terminal != null).OrderBy(terminal => terminal.DeviceId.SerialId))
                        {
                            // Terminals arrive here sorted by SerialId with nulls already filtered
                            // out, so terminal children inside each scope node keep that order.
                            if (terminal != null)
                            {
                                // The label is the serial followed by the device type title: a
                                // terminal with SerialId 1042 shows as "1042: " plus its type
                                // title.
                                CheckableTreeItem terminalItem =
                                    new CheckableTreeItem(
                                        string.Format(
                                            "{0}: {1}",
                                            terminal.DeviceId.SerialId,
                                            DeviceTypeModel.Instance.GetDeviceTypeTitle(terminal.DeviceId.DeviceType)),
                                        terminal,
                                        isSingle: false) { IsChecked = false };

                                // A terminal already in the binding goes to the selected list, the
                                // current ids and the target tree, and every other terminal goes
                                // to the available list; a bound terminal that the assignable
                                // query did not return never reaches this point.
                                bool isInitiallyAssignedTerminal = initiallyAssignedTerminalsIds.ContainsKey(terminal.DeviceId);

                                if (isInitiallyAssignedTerminal)
                                {
                                    initiallyAssignedTerminals.Add(terminalItem);
                                    assignedTerminalsIdsAlreadyBondedToOtherLicenses.Add(terminal.DeviceId);
                                    currentAssignedTerminalsIds[terminal.DeviceId] = terminal.DeviceId;
                                }
                                else
                                {
                                    allTerminals.Add(terminalItem);
                                }

                                // The same terminal node is added under every known scope it
                                // lists. Scope ids without a loaded scope are skipped, so a
                                // terminal with no known scope appears only in the flat terminal
                                // lists and in no tree.
                                Dictionary<int, CheckableTreeItem> scopeItems = isInitiallyAssignedTerminal ? allTargetItems : allTreeItems;

                                foreach (int scopeId in terminal.ScopesId ?? new int[0])
                                {
                                    CheckableTreeItem scopeItem;
                                    if (scopeItems.TryGetValue(scopeId, out scopeItem))
                                    {
                                        scopeItem.Items.Add(terminalItem);
                                    }
                                }
                            }
                        }

                        List<DeviceId> wrongTerminals = new List<DeviceId>();

                        // Only for admin accounts are bound ids missing from the loaded terminals
                        // collected; a null account info counts as non-admin, which leaves the
                        // list empty. For example, with the binding {A, B} and only A loaded,
                        // WrongTerminals becomes [B].
                        if (ScopesModel.Instance.CurrentAccountInfo?.IsAdmin ?? false)
                        {
                            if (bindingConfiguration != null)
                            {
                                foreach (DeviceId deviceId in bindingConfiguration.Terminals ?? new DeviceId[0])
                                {
                                    if (!currentAssignedTerminalsIds.ContainsKey(deviceId))
                                    {
                                        wrongTerminals.Add(deviceId);
                                    }
                                }
                            }
                        }

                        // Pruning detaches scope nodes that have no terminal anywhere beneath
                        // them; the returned list holds every scope node that survives, inner ones
                        // as well as roots.
                        List<CheckableTreeItem> scopeChildrenTerminals = this.GetTerminalsInSubTrees(allTreeItems);

                        List<CheckableTreeItem> assignedScopeChildrenTerminals = this.GetTerminalsInSubTrees(allTargetItems);

                        // All context fields are written on the background thread before the UI
                        // callback is queued, so later pages see a consistent set once the page
                        // turns valid.
                        this._context.AllItems = scopeChildrenTerminals.ToArray();
                        this._context.AllTerminals = allTerminals.ToArray();

                        this._context.SelectedItems = assignedScopeChildrenTerminals.ToArray();
                        this._context.SelectedTerminals = initiallyAssignedTerminals.ToArray();

                        this._context.Scopes = scopes;
                        // Each ToArray call makes a new array, so AddedTerminals and
                        // InitiallyAddedTerminals start with the same ids but are not one object;
                        // replacing or changing one leaves the other as loaded.
                        this._context.AddedTerminals = assignedTerminalsIdsAlreadyBondedToOtherLicenses.ToArray();

                        this._context.InitiallyAddedTerminals = assignedTerminalsIdsAlreadyBondedToOtherLicenses.ToArray();
                        this._context.WrongTerminals = wrongTerminals.ToArray();

                        // The success updates are queued to the UI thread and may run after
                        // finally has already cleared IsBusy on this thread.
                        ThreadExtensions.BeginInvokeInUiThread(
                            () =>
                            {
                                this.IsValid = true;
                                this.Header = Resources.WizardBasic_terminalsAfterLoad;
                                this.Comment = Resources.WizardBasic_terminalsAfterLoadComment;
                            });
                    }
                    catch (Exception exc)
                    {
                        // A failure during loading logs the exception, shows the error header and
                        // makes the retry button visible so the user can run OnInit again.
                        LogManager.ExceptionLog.ErrorException(exc);
                        this.IsValid = false;
                        this.Header = Resources.WizardBasic_terminalsLoadError;
                        this.RetryButtonVisibility = Visibility.Visible;
                    }
                    finally
                    {
                        // The busy flag is cleared on the success, null-terminal and failure paths
                        // alike.
                        this.IsBusy = false;
                    }
                });
        }

        /// <summary>
        /// Removes the tree items without children and returns the remaining ones.
        /// </summary>
        /// <param name="allTreeItems">All tree items.</param>
        /// <returns>The remaining tree items</returns>
        private List<CheckableTreeItem> GetTerminalsInSubTrees(Dictionary<int, CheckableTreeItem> allTreeItems)
        {
            // Each pass detaches every childless node from all its parents and drops it from the
            // list. Because that can leave a parent childless, the loop repeats until a whole pass
            // removes nothing. For a chain A→B→C with no terminals, the first pass drops C, the
            // second B and the third A, and the fourth pass ends the loop with an empty result.
            bool isOk = false;

            var items = new List<CheckableTreeItem>(allTreeItems.Count);

            foreach (KeyValuePair<int, CheckableTreeItem> treeItem in allTreeItems)
            {
                items.Add(treeItem.Value);
            }

            while (!isOk)
            {
                isOk = true;

                var itemsToCompare = new List<CheckableTreeItem>();

                foreach (CheckableTreeItem item in items)
                {
                    if (item != null)
                    {
                        if (item.Items.Count == 0)
                        {
                            // The loop iterates a snapshot of Parents because each Remove call may
                            // change the item's parent collection.
                            foreach (CheckableTreeItem parent in item.Parents.ToArray())
                            {
                                if (parent != null)
                                {
                                    parent.Items.Remove(item);
                                }
                            }

                            isOk = false;
                        }
                        else
                        {
                            itemsToCompare.Add(item);
                        }
                    }
                }

                items = itemsToCompare;
            }

            return items;
        }

        /// <summary>
        /// Validates the page.
        /// </summary>
        /// <returns>Validation result</returns>
        public bool Validate()
        {
            // Only the successful end of the background load sets IsValid to true, so this returns
            // false while loading, after an error, or when no session or terminals were found.
            return this.IsValid;
        }

        /// <summary>
        /// Applies the page changes.
        /// </summary>
        /// <returns>System.Boolean.</returns>
        public override bool ApplyPageChanges()
        {
            // There is nothing to write back, because the load has already stored its results
            // directly in the shared context.
            return true;
        }

        /// <summary>
        /// Cancels this page.
        /// </summary>
        public override void Cancel()
        {
            // Cancel only signals the page's token source.
            this._cancellationTokenSource.Cancel();
        }
        
        #endregion
    }
}
