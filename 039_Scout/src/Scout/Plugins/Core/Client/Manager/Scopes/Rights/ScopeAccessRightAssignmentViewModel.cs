using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Client.Manager.Scopes.Rights
{
    /// <summary>
    /// Вью-модель для формы назначения прав к областям доступа
    /// </summary>
    public sealed class ScopeAccessRightAssignmentViewModel : ViewModelBase
    {
        private readonly ScopeDto[] _availableScopes;
        private readonly int[] _assignedScopes;
        private readonly int[] _oldAssignedScopes;
        private volatile bool _isTreeInitialized;
        
        /// <summary>
        /// Событие развертывания родительских узлов
        /// </summary>
        public event EventHandler TreeExpandRequested;
        
        private IReadOnlyDictionary<int, CheckOnlySharedScopeViewModel> _treeNodesDictionary;
        private IReadOnlyCollection<CheckOnlySharedScopeViewModel> _treeNodes;
        private volatile SearchState _state; // фильтрованное состояние
        private readonly object _lockObj = new object(); // блокировка для выставления нового состояния
        private bool _selectAllNotificationIsEnabled;
        private string _selectAllNotificationMessageText;
        private FilterableCheckOnlySharedScopeViewModel _selectedItem;
        private readonly bool _forceAddDefaultScopes;
        
        /// <summary>
        /// Метод, возвращающий количество выбранных областей доступа
        /// </summary>
        /// <returns>Количество выбранных областей доступа</returns>
        public int GetCheckedScopesCount()
        {
            // Counts every node in the full tree, not only the ones the current filter shows.
            var count = _treeNodesDictionary.Count(item => item.Value.IsChecked);

            return count;
        }
        
        /// <summary>
        /// Метод, возвращающий назначение областей доступа для объекта по идентификатору
        /// </summary>
        /// <param name="id">Идентификатор объекта</param>
        /// <returns>Назначение областей доступа для объекта по идентификатору</returns>
        public ObjectScopesAssignment GetScopesAssignment(int id)
        {
            // The field is read once into a local so that a rebuild swapping the dictionary
            // mid-loop cannot mix two trees.
            var treeNodesDictionary = _treeNodesDictionary;
            var newAssignmentScopeIds = new HashSet<int>();
            
            foreach (var node in treeNodesDictionary.Values)
            {
                if (node != null && node.IsChecked)
                    newAssignmentScopeIds.Add(node.Id);
            }
            
            var oldAssignmentScopeIds = new HashSet<int>();
            
            // A null old list throws here.
            foreach (var scopeId in _oldAssignedScopes)
            {
                oldAssignmentScopeIds.Add(scopeId);
            }

            // With forceAddDefaultScopes the scopes ticked from the start stay in the added list while
            // ticked, even when the old assignment holds them, so a template saved as new gets them.
            var forcedScopeIds = _forceAddDefaultScopes && _assignedScopes != null ? new HashSet<int>(_assignedScopes) : new HashSet<int>();

            // Returns only the difference: ids ticked now but not before go first, ids ticked
            // before but not now go second. Example: old {1,2}, ticked {2,3} gives added {3} and
            // removed {1}.
            return new ObjectScopesAssignment(id,
                newAssignmentScopeIds.Where(ns => forcedScopeIds.Contains(ns) || !oldAssignmentScopeIds.Contains(ns)).ToArray(),
                oldAssignmentScopeIds.Where(os => !newAssignmentScopeIds.Contains(os)).ToArray());
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="availableScopes">Доступные области доступа</param>
        /// <param name="assignedScopes">Назначенные в данный момент области доступа</param>
        /// <param name="oldAssignedScopes">Старые назначенные области доступа</param>
        /// <param name="initialBuildCallback">Метод, отрабатывающий после построения дерева доступа</param>
        /// <param name="selectAllNotificationIsEnabled">Включено ли уведомление при выборе всех справочников</param>
        /// <param name="selectAllNotificationMessageText">Текст для уведомления при выборе всех справочников</param>
        public ScopeAccessRightAssignmentViewModel(ScopeDto[] availableScopes, int[] assignedScopes,
            int[] oldAssignedScopes, Action initialBuildCallback, bool selectAllNotificationIsEnabled = false,
            string selectAllNotificationMessageText = null)
        {
            IsBusy = true;
            _availableScopes = availableScopes;
            _assignedScopes = assignedScopes;
            _oldAssignedScopes = oldAssignedScopes;
            SelectAllNotificationIsEnabled = selectAllNotificationIsEnabled;
            SelectAllNotificationMessageText = selectAllNotificationMessageText;
            _treeNodesDictionary = new Dictionary<int, CheckOnlySharedScopeViewModel>(0);
            _treeNodes = new CheckOnlySharedScopeViewModel[0];
            _state = new SearchState(new FilterableCheckOnlySharedScopeViewModel[0], Guid.Empty, null,
                new CancellationTokenSource(), false);
            SelectAllCommand = new DelegateCommand(SelectAllExecute, SelectAllCanExecute);
            ClearAllCommand = new DelegateCommand(ClearAllExecute, ClearAllCanExecute);
            // The first build runs in the background; IsBusy stays true until it ends, and the
            // callback then runs on a pool thread, with its exceptions swallowed.
            FilterTreeBySearchTextAsync(string.Empty).ContinueWith(task =>
            {
                try
                {
                    IsBusy = false;
                    initialBuildCallback?.Invoke();
                }
                catch (Exception)
                {
                    // ignored
                }
            });
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="availableScopes">Доступные области доступа</param>
        /// <param name="assignedScopes">Назначенные в данный момент области доступа</param>
        /// <param name="oldAssignedScopes">Старые назначенные области доступа</param>
        /// <param name="forceAddDefaultScopes">Whether the scopes assigned from the start are listed as added while ticked</param>
        public ScopeAccessRightAssignmentViewModel(ScopeDto[] availableScopes, int[] assignedScopes,
            int[] oldAssignedScopes, bool forceAddDefaultScopes)
            : this(availableScopes, assignedScopes, oldAssignedScopes, null)
        {
            _forceAddDefaultScopes = forceAddDefaultScopes;
        }

        /// <summary>
        /// Событие изменения состояния признака выполнения длительной операции
        /// </summary>
        public event EventHandler<bool> BusyChanged;

        /// <summary>
        /// Признак выполнения длительной операции
        /// </summary>
        public override bool IsBusy
        {
            get => base.IsBusy;
            set
            {
                base.IsBusy = value;
                // BusyChanged fires on every set, even when the value stays the same.
                OnBusyChanged(value);
            }
        }

        private void OnBusyChanged(bool newBusyValue)
        {
            var handler = BusyChanged;
            handler?.Invoke(this, newBusyValue);
        }

        /// <summary>
        /// Строка поиска
        /// </summary>
        public string SearchText
        {
            // Each set starts a background filter and does not wait for it; the result arrives
            // later through FilteredTree.
            set => FilterTreeBySearchTextAsync(value);
        }

        /// <summary>
        /// Команда выбора всех узлов
        /// </summary>
        public DelegateCommand SelectAllCommand { get; set; }

        /// <summary>
        /// Команда отмены выбора всех узлов
        /// </summary>
        public DelegateCommand ClearAllCommand { get; set; }

        private Task FilterTreeBySearchTextAsync(string value)
        {
            return Task.Run(() =>
            {
                try
                {
                    FilterTreeBySearchTextInternal(value);
                }
                catch (OperationCanceledException)
                {
                    // ignored
                }
                catch (Exception e)
                {
                    Infrastructure.ExceptionPolicy.Instance.HandleException(e);
                }
            });
        }

        private void FilterTreeBySearchTextInternal(string value)
        {
            // With no available scopes or no assigned list, nothing is built, so the tree and
            // counts stay empty.
            if (_availableScopes == null || _availableScopes.Length == 0 || _assignedScopes == null)
            {
                return;
            }

            var isSearching = !string.IsNullOrEmpty(value);

            SearchState state;

            lock (_lockObj)
            {
                var oldState = State;
                // Equal text to the current state ends here, so repeating the same search starts
                // no rebuild and does not cancel the filtering already running.
                if (string.CompareOrdinal(value, oldState.Text) == 0)
                    return;

                // The new state keeps the old filtered items and SearchId, so the view still shows
                // the previous result, with no tree refresh, until this run finishes.
                state = new SearchState(oldState.GetFilteredItems(), oldState.SearchId, value, new CancellationTokenSource(),
                    isSearching);
                State = state;
                
                // отмена последней операции фильтрации (отбор текста построен не был)
                try
                {
                    oldState.GetCancellationSource().Cancel();
                }
                catch
                {
                    // ignored
                }
            }

            // The tree is built once, under the lock, by the first pass; a concurrent pass waits for
            // it. Later searches filter the same node objects, so ticks survive a change of search
            // text.
            lock (_lockObj)
            if (!_isTreeInitialized)
            {
                var builderResult = ScopesHelper.BuildCheckOnlyScopeLookup(_availableScopes, _assignedScopes);
                if (builderResult != null)
                {
                    lock (_lockObj)
                    {
                        _treeNodesDictionary = builderResult.GetLookupMap();
                        _treeNodes = builderResult.GetItemList();
                    }
                }

                _isTreeInitialized = true;
            }

            // построение отфильтрованного дерева
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            // Filtering runs outside the lock and checks the state's token; cancellation surfaces
            // as OperationCanceledException, which the wrapping task swallows.
            var filteredTreeNodes = ScopesHelper.FilterCheckOnlyScopes(_treeNodesDictionary, _treeNodes, state.Text,
                state.GetCancellationSource().Token);
            stopwatch.Stop();
            
            lock (_lockObj)
            {
                var newState = State;
                // Another search replaced the state while this one filtered, so its result is
                // dropped and only the newest text is ever shown.
                if (newState != state)
                {
                    return;   
                }
                // A fresh SearchId makes the State setter raise FilteredTree and
                // TreeExpandRequested; interim states that keep the old id do not.
                State = new SearchState(filteredTreeNodes, Guid.NewGuid(), newState.Text, newState.GetCancellationSource(),
                    false);
            }
        }

        /// <summary>
        /// Отфильтрованное дерево
        /// </summary>
        public IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> FilteredTree => _state.GetFilteredItems();

        /// <summary>
        /// Ищется в данный момент что-то?
        /// </summary>
        public bool IsSearching => _state.IsSearching;

        /// <summary>
        /// Включено ли уведомление при выборе всех справочников
        /// </summary>
        public bool SelectAllNotificationIsEnabled
        {
            get => _selectAllNotificationIsEnabled;
            set
            {
                _selectAllNotificationIsEnabled = value;
                RaisePropertyChanged(nameof(SelectAllNotificationIsEnabled));
            }
        }

        /// <summary>
        /// Текст для уведомления при выборе всех справочников
        /// </summary>
        public string SelectAllNotificationMessageText
        {
            get => _selectAllNotificationMessageText;
            set
            {
                _selectAllNotificationMessageText = value;
                RaisePropertyChanged(nameof(SelectAllNotificationMessageText));
            }
        }

        /// <summary>
        /// Выбранный узел
        /// </summary>
        public FilterableCheckOnlySharedScopeViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
                // Both commands depend only on there being a selected node, so each change of
                // selection refreshes them.
                SelectAllCommand?.RaiseCanExecuteChanged();
                ClearAllCommand?.RaiseCanExecuteChanged();
            }
        }

        private bool ClearAllCanExecute() => SelectedItem != null;

        private void ClearAllExecute()
        {
            if (SelectedItem == null)
                return;
            
            SetChecked(SelectedItem, false);
        }

        private SearchState State
        {
            get => _state;
            set
            {
                if (value == null)
                {
                    return;
                }
                
                // при новом состоянии отмена операций по старому состоянию
                var oldState = _state;
                // Setting any new state cancels the old one's token, so a running filter for
                // outdated text stops early.
                oldState?.GetCancellationSource().Cancel(false);
                    
                _state = value;
                RaisePropertyChanged(nameof(State));
                if (oldState == null || oldState.SearchId != value.SearchId)
                {
                    RaisePropertyChanged(nameof(FilteredTree));
                    TreeExpandRequested?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        
        private class SearchState
        {
            private readonly IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> _filteredItems;
            
            // идентификатор для определения необходимости сохранения раскрытия узлов в дереве
            public readonly Guid SearchId;
            public string Text { get; }
            private readonly CancellationTokenSource _cancellationTokenSource;
            public bool IsSearching { get; }

            public SearchState(IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> filteredTree, Guid actualId,
                string text, CancellationTokenSource cancellationTokenSource, bool isSearching)
            {
                _filteredItems = filteredTree;
                SearchId = actualId;
                Text = text;
                _cancellationTokenSource = cancellationTokenSource;
                IsSearching = isSearching;
            }

            public IReadOnlyCollection<FilterableCheckOnlySharedScopeViewModel> GetFilteredItems() => _filteredItems;

            public CancellationTokenSource GetCancellationSource() => _cancellationTokenSource;
        }

        private bool SelectAllCanExecute() => SelectedItem != null;

        private void SelectAllExecute()
        {
            if (SelectedItem == null)
                return;

            if (SelectAllNotificationIsEnabled)
            {
                // The tick is applied in the answer callback, and only on an explicit yes; the
                // node used is SelectedItem at the time of answering.
                DialogHelper.ShowQuestion(SelectAllNotificationMessageText,
                    answer =>
                    {
                        if (answer is true)
                            SetChecked(SelectedItem, true);
                    }, Infrastructure.Client.Dialog.Message.MessageButtons.YesNo);
            }
            else
            {
                SetChecked(SelectedItem, true);
            }
        }

        private void SetChecked(FilterableCheckOnlySharedScopeViewModel value, bool check)
        {
            if (value == null)
                return;

            // Non-editable nodes keep their tick, but the walk still goes on into their children.
            if (value.IsEditable)
                value.IsChecked = check;

            // Only the children passing the current filter are walked, so hidden branches keep
            // their ticks.
            if (value.Children == null || value.FilteredChildren == null || value.FilteredChildren.Count == 0)
                return;

            foreach (var childNode in value.FilteredChildren)
            {
                SetChecked(childNode, check);
            }
        }
    }
}
