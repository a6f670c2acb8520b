/*
 * Loads preview lists of units and of employees for the selected scope and builds two scope trees
 * for each kind: one for items already in the binding and one for the rest. OnInit, which
 * RetryCommand also runs, checks the server session and passes the scopes from the shared
 * ExtensionWizardContext to FillScopeUnitsTree. That async method writes trees, flat lists and id
 * arrays into the context, then marks the page valid on the UI thread. IsBusy, IsValid, Header and
 * the retry button's visibility report progress and failure to the bound view.
 */
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Drivers;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Drivers;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Units;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;

namespace Scout.Plugins.Core.Client.Manager.Licensing.ExtensionLicense.BindingWizard
{
    /// <summary>
    /// Wizard page view model that keeps no tree data of its own and writes every load result into
    /// the ExtensionWizardContext it is given.
    /// </summary>
    public class ExtensionWelcomePageViewModel : WizardPageViewModelBase
    {
        #region Поля

        /// <summary>
        /// Shared wizard state. It supplies Configuration, BindingConfiguration, SelectedScopeId,
        /// BindingId and Scopes, and receives the built trees and id arrays.
        /// </summary>
        private readonly ExtensionWizardContext _context;
        private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();

        private string _busyTitle;
        /// <summary>
        /// Header and Comment start as empty strings rather than null until OnInit or the load sets
        /// them.
        /// </summary>
        private string _header = "";
        private string _comment = "";
        /// <summary>
        /// Hidden at start; only the catch in FillScopeUnitsTree makes the retry button visible.
        /// </summary>
        private Visibility _retryButtonVisibility = Visibility.Hidden;
        private DelegateCommand _retryCommand;

        #endregion Поля

        #region Конструктор

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="context">Контекст мастера создания ключа</param>
        public ExtensionWelcomePageViewModel(ExtensionWizardContext context)
        {
            _context = context;
            // Retry runs the whole OnInit again, which resets the header and flags and rebuilds
            // every tree from the context's scopes.
            RetryCommand = new DelegateCommand(OnInit);
            RetryButtonVisibility = Visibility.Hidden;
            // The page reports busy from construction, before OnInit has run.
            IsBusy = true;
        }

        #endregion Конструктор

        #region Открытые свойства

        /// <summary>
        /// Заголовок-текст подвисающего окна
        /// </summary>
        public string BusyTitle
        {
            get { return _busyTitle; }
            set
            {
                // Unlike Header and Comment, this setter raises PropertyChanged even when the
                // value has not changed.
                _busyTitle = value;
                RaisePropertyChanged(nameof(BusyTitle));
            }
        }

        /// <summary>
        /// Свойство привязки - заголовок
        /// </summary>
        public string Header
        {
            get
            {
                return _header;
            }
            set
            {
                // An equal value returns early, so no change notification is raised for it.
                if (_header == value)
                    return;
                _header = value;
                RaisePropertyChanged(nameof(Header));
            }
        }

        /// <summary>
        /// Свойство привязки - комментарий
        /// </summary>
        public string Comment
        {
            get { return _comment; }
            set
            {
                if (_comment == value)
                    return;
                _comment = value;
                RaisePropertyChanged(nameof(Comment));
            }
        }

        /// <summary>
        /// Свойство привязки - видимость кнопки "Повторить"
        /// </summary>
        public Visibility RetryButtonVisibility
        {
            get
            {
                return _retryButtonVisibility;
            }
            set
            {
                if (_retryButtonVisibility == value)
                    return;
                _retryButtonVisibility = value;
                RaisePropertyChanged(nameof(RetryButtonVisibility));
            }
        }

        /// <summary>
        /// Команда визуального элемента управления "Кнопка" - "Перезагрузить ОУ / ТС"
        /// </summary>
        public DelegateCommand RetryCommand
        {
            get { return _retryCommand; }
            // Assigned only in the constructor.
            private set { _retryCommand = value; }
        }

        #endregion Открытые свойства

        #region Открытые методы

        /// <summary>
        /// Первичная загрузка / перезагрузка данных
        /// </summary>
        public sealed override void OnInit()
        {
            BusyTitle = Resources.WizardBasic_busyTitle;
            Header = Resources.WizardBasic_objectsPreLoad;

            // State is reset first, so a retry after a failure starts busy and invalid with the
            // retry button hidden.
            IsBusy = true;
            IsValid = false;
            RetryButtonVisibility = Visibility.Hidden;

            try
            {
                // With no session nothing is loaded. The page stops being busy but stays invalid,
                // and no error text or retry button is shown.
                if (ScoutServerConnection.Instance.CurrentSession == null)
                {
                    IsBusy = false;
                    return;
                }
                // A null Scopes becomes an empty array. FillScopeUnitsTree is async void, so
                // OnInit does not wait for the load to finish, and the load's errors are handled
                // inside that method.
                FillScopeUnitsTree(_context.Scopes ?? new ScopeDto[0]);
            }
            catch (Exception ex)
            {
                // Catches failures in this method before the load is handed off. Unlike the catch
                // in FillScopeUnitsTree, it leaves the retry button hidden.
                IsValid = false;
                IsBusy = false;
                Header = Resources.WizardBasic_terminalsLoadError;
                LogManager.ExceptionLog.ErrorException(ex);
            }
        }

        /// <summary>
        /// Заполнение дерева ОУ / ТС
        /// </summary>
        /// <param name="scopes">Коллекция скоупов (моделей управления)</param>
        public async void FillScopeUnitsTree(ScopeDto[] scopes)
        {
            try
            {
                // A null argument becomes an empty array and is written back, so this call never
                // stores null in _context.Scopes.
                scopes = scopes ?? new ScopeDto[0];
                _context.Scopes = scopes;

                // The unit branch runs only when the configuration allows at least one unit. The
                // employee branch below is gated the same way by EmployeesMaxCount, so either,
                // both or neither may run.
                if (_context.Configuration.UnitsMaxCount > 0)
                {
                    _context.CanUnitsBeLicensed = true;
                    #region Подготовка данных об ОУ
                    // A null preview ends the whole load here. The employee branch and
                    // TerminalsAfterLoadAction are skipped, the page stays invalid, and the
                    // finally clears IsBusy.
                    var licensingResult = await GetLicensingUnitScopesPreview();
                    if (licensingResult == null)
                    {
                        IsValid = false;
                        _context.Scopes = new ScopeDto[0];
                        _context.AllUnitItems = new CheckableTreeItem[0];
                        return;
                    }

                    // Two scope dictionaries keyed by ScopeId: one builds the tree of unbound
                    // units, the other the tree of bound units. selectedUnitsDict acts as a set of
                    // bound unit ids, and unitIdToSelectedUnitIdDict as a set of the bound ids
                    // that the preview actually returned.
                    var scopeIdToAllScopeDict = new Dictionary<int, CheckableTreeItem>();
                    var allUnits = new List<CheckableTreeItem>();
                    var scopeIdToSelectedScopeDict = new Dictionary<int, CheckableTreeItem>();
                    var selectedUnits = new List<CheckableTreeItem>();
                    var selectedUnitsDict = new Dictionary<int, int>();
                    var unitIdToSelectedUnitIdDict = new Dictionary<int, int>();
                    var addedUnitsIds = new List<int>();

                    #region Выбранные ОУ
                    {
                        // A null binding or null Units leaves the set empty, so every previewed
                        // unit lands in the unbound tree.
                        var binding = _context.BindingConfiguration;
                        if (binding != null)
                        {
                            foreach (var item in binding.Units ?? new ReadOnlySet<int>())
                                selectedUnitsDict[item] = item;
                        }
                    }
                    #endregion Выбранные ОУ

                    #region Заполняем элементы дерева со скоупами
                    foreach (var item in scopes)
                    {
                        // Пропускаем, если null
                        if (item == null)
                            continue;
                        // Each scope gets two separate node instances, one per tree, so a scope
                        // can appear in both trees without sharing children. A repeated ScopeId
                        // keeps only the last scope's nodes.
                        scopeIdToAllScopeDict[item.ScopeId] =
                            new CheckableTreeItem(item.Name, item, false) { IsChecked = false, IsExpanded = false, IsEnabled = true };
                        scopeIdToSelectedScopeDict[item.ScopeId] =
                            new CheckableTreeItem(item.Name, item, false) { IsChecked = false, IsExpanded = false, IsEnabled = true };
                    }
                    #endregion Заполняем элементы дерева со скоупами

                    #region Заполняем элементы дерева со ОУ
                    foreach (var item in scopes)
                    {
                        // Пропускаем, если null
                        if (item == null)
                            continue;
                        // Если скоуп не является корневым
                        if (item.ParentId.HasValue)
                        {
                            {
                                if (scopeIdToAllScopeDict.TryGetValue(item.ScopeId, out var subScope))
                                {
                                    if (scopeIdToAllScopeDict.TryGetValue(item.ParentId.Value, out var root))
                                        root.Items.Add(subScope);
                                }
                            }

                            {
                                if (scopeIdToSelectedScopeDict.TryGetValue(item.ScopeId, out var subScope))
                                {
                                    if (scopeIdToSelectedScopeDict.TryGetValue(item.ParentId.Value, out var root))
                                        root.Items.Add(subScope);
                                }
                            }
                        }
                    }

                    // Nulls are filtered out, then units are sorted by name and then by state
                    // number. This fixes the order in which they are added to scope nodes and flat
                    // lists.
                    foreach (var item in licensingResult.UnitPreviews.Where(unit => unit != null).OrderBy(unit => unit.UnitName).ThenBy(unit => unit.StateNumber))
                    {
                        // Пропускаем, если null
                        if (item == null)
                            continue;
                        var unit = new CheckableTreeItem(item.UnitName, item, false) { IsChecked = false };
                        // A unit counts as bound when its id is in the binding's Units. Bound
                        // units go to the selected list and id arrays; all others go to allUnits.
                        var isSelected = selectedUnitsDict.ContainsKey(item.UnitId);
                        if (isSelected)
                        {
                            selectedUnits.Add(unit);
                            addedUnitsIds.Add(item.UnitId);
                            unitIdToSelectedUnitIdDict[item.UnitId] = item.UnitId;
                        }
                        else
                            allUnits.Add(unit);
                        // The same unit node is added under every scope in its ScopesId within the
                        // chosen tree, so one node can have several parents. Unknown scope ids are
                        // skipped, and a unit with none still appears in its flat list.
                        var parentScopesDict = isSelected ? scopeIdToSelectedScopeDict : scopeIdToAllScopeDict;
                        foreach (var parentScopeId in item.ScopesId ?? new int[0])
                            if (parentScopesDict.TryGetValue(parentScopeId, out var parentScope))
                                parentScope.Items.Add(unit);
                    }

                    // Collects bound ids that the preview did not return. Example: binding Units
                    // {5, 7} with a preview holding only unit 5 gives WrongUnits [7] and
                    // AddedUnits [5].
                    var wrongUnitsIds = new List<int>();
                    {
                        var binding = _context.BindingConfiguration;
                        if (binding != null)
                        {
                            foreach (var item in binding.Units ?? new ReadOnlySet<int>())
                            {
                                if (!unitIdToSelectedUnitIdDict.ContainsKey(item))
                                    wrongUnitsIds.Add(item);
                            }
                        }
                    }
                    #endregion Заполняем элементы дерева со ОУ

                    // Prunes scope nodes that have no children. The returned list holds every
                    // remaining scope node, including nested ones, not only top-level scopes.
                    var rootScopeItems = RemoveEmpty(scopeIdToAllScopeDict);
                    var selectedRootScopeItems = RemoveEmpty(scopeIdToSelectedScopeDict);
                    _context.AllUnitItems = rootScopeItems.ToArray();
                    _context.AllUnits = allUnits.ToArray();
                    _context.SelectedUnitItems = selectedRootScopeItems.ToArray();
                    _context.SelectedUnits = selectedUnits.ToArray();
                    // Two separate ToArray calls, so InitiallyAddedUnits and AddedUnits start with
                    // the same ids but are distinct arrays.
                    _context.InitiallyAddedUnits = addedUnitsIds.ToArray();
                    _context.AddedUnits = addedUnitsIds.ToArray();
                    _context.WrongUnits = wrongUnitsIds.ToArray();
                    #endregion
                }

                if (_context.Configuration.EmployeesMaxCount > 0)
                {
                    _context.CanEmployeesBeLicensed = true;
                    #region Подготовка данных о сотрудниках
                    // A null result ends the load with the page invalid, as in the unit branch,
                    // and resets _context.Scopes and _context.AllUnitItems.
                    var licensingResult = await GetLicensingDriverScopesPreview();
                    if (licensingResult == null)
                    {
                        IsValid = false;
                        _context.Scopes = new ScopeDto[0];
                        _context.AllUnitItems = new CheckableTreeItem[0];
                        return;
                    }

                    var scopeIdToAllScopeDict = new Dictionary<int, CheckableTreeItem>();
                    var allEmployee = new List<CheckableTreeItem>();
                    var scopeIdToSelectedScopeDict = new Dictionary<int, CheckableTreeItem>();
                    var selectedEmployees = new List<CheckableTreeItem>();
                    var selectedEmployeesDict = new Dictionary<int, int>();
                    // Here this dictionary holds the driver ids of bound employees that the
                    // preview returned; it is used below to find WrongEmployees.
                    var unitIdToSelectedUnitIdDict = new Dictionary<int, int>();
                    var addedEmployeesIds = new List<int>();

                    #region Выбранные сотрудники
                    {
                        var binding = _context.BindingConfiguration;
                        if (binding != null)
                        {
                            foreach (var item in binding.Employees ?? new ReadOnlySet<int>())
                                selectedEmployeesDict[item] = item;
                        }
                    }
                    #endregion Выбранные сотрудники

                    #region Заполняем элементы дерева со скоупами
                    foreach (var item in scopes)
                    {
                        // Пропускаем, если null
                        if (item == null)
                            continue;
                        scopeIdToAllScopeDict[item.ScopeId] =
                            new CheckableTreeItem(item.Name, item, false) { IsChecked = false, IsExpanded = false, IsEnabled = true };
                        scopeIdToSelectedScopeDict[item.ScopeId] =
                            new CheckableTreeItem(item.Name, item, false) { IsChecked = false, IsExpanded = false, IsEnabled = true };
                    }
                    #endregion Заполняем элементы дерева со скоупами

                    #region Заполняем элементы дерева со сотрудниками
                    foreach (var item in scopes)
                    {
                        // Пропускаем, если null
                        if (item == null)
                            continue;
                        // Если скоуп не является корневым
                        if (item.ParentId.HasValue)
                        {
                            {
                                if (scopeIdToAllScopeDict.TryGetValue(item.ScopeId, out var subScope))
                                {
                                    if (scopeIdToAllScopeDict.TryGetValue(item.ParentId.Value, out var root))
                                        root.Items.Add(subScope);
                                }
                            }

                            {
                                if (scopeIdToSelectedScopeDict.TryGetValue(item.ScopeId, out var subScope))
                                {
                                    if (scopeIdToSelectedScopeDict.TryGetValue(item.ParentId.Value, out var root))
                                        root.Items.Add(subScope);
                                }
                            }
                        }
                    }
                    
                    // Drivers are sorted by last, first, then patronymic name. The display text
                    // joins the three with single spaces, so a null part leaves an empty segment
                    // between the spaces.
                    foreach (var item in licensingResult.DriverPreviews.Where(driver => driver != null).OrderBy(driver => driver.LastName).ThenBy(driver => driver.FirstName).ThenBy(driver => driver.PatronymicName))
                    {
                        // Пропускаем, если null
                        if (item == null)
                            continue;
                        var driver = new CheckableTreeItem(item.LastName + " " + item.FirstName + " " + item.PatronymicName, item, false) { IsChecked = false };
                        // Binding is checked by matching DriverId against the binding's Employees.
                        // The node is then attached under each listed scope of the chosen tree, as
                        // for units.
                        var isSelected = selectedEmployeesDict.ContainsKey(item.DriverId);
                        if (isSelected)
                        {
                            selectedEmployees.Add(driver);
                            addedEmployeesIds.Add(item.DriverId);
                            unitIdToSelectedUnitIdDict[item.DriverId] = item.DriverId;
                        }
                        else
                            allEmployee.Add(driver);
                        var parentScopesDict = isSelected ? scopeIdToSelectedScopeDict : scopeIdToAllScopeDict;
                        foreach (var parentScopeId in item.ScopesId ?? new int[0])
                            if (parentScopesDict.TryGetValue(parentScopeId, out var parentScope))
                                parentScope.Items.Add(driver);
                    }
                    
                    // As with WrongUnits, these are the bound employee ids that are absent from
                    // the preview.
                    var wrongEmployeesIds = new List<int>();
                    {
                        var binding = _context.BindingConfiguration;
                        if (binding != null)
                        {
                            foreach (var item in binding.Employees ?? new ReadOnlySet<int>())
                            {
                                if (!unitIdToSelectedUnitIdDict.ContainsKey(item))
                                    wrongEmployeesIds.Add(item);
                            }
                        }
                    }
                    #endregion Заполняем элементы дерева со сотрудниками

                    // Same pruning as for units; the results go to the context's employee fields.
                    var rootScopeItems = RemoveEmpty(scopeIdToAllScopeDict);
                    var selectedRootScopeItems = RemoveEmpty(scopeIdToSelectedScopeDict);
                    _context.AllEmployeeItems = rootScopeItems.ToArray();
                    _context.AllEmployees = allEmployee.ToArray();
                    _context.SelectedEmployeeItems = selectedRootScopeItems.ToArray();
                    _context.SelectedEmployees = selectedEmployees.ToArray();
                    _context.AddedEmployees = addedEmployeesIds.ToArray();
                    _context.WrongEmployees = wrongEmployeesIds.ToArray();
                    #endregion
                }

                // Reached only after every enabled branch has finished. If both limits are zero or
                // less, no preview is requested and the page still becomes valid with no trees
                // built here. Because the action is queued to the UI thread, it may run after the
                // finally below has already cleared IsBusy.
                ThreadExtensions.BeginInvokeInUiThread(TerminalsAfterLoadAction);
            }
            catch (Exception ex)
            {
                // Any failure in either branch, including a failed request, is logged. The page
                // stays invalid, the error header is shown, and the retry button bound to OnInit
                // appears.
                LogManager.ExceptionLog.ErrorException(ex);
                IsValid = false;
                Header = Resources.WizardBasic_terminalsLoadError;
                RetryButtonVisibility = Visibility.Visible;
            }
            finally
            {
                // Runs on every exit, including both early returns, so the busy indicator does not
                // stay on after a load attempt.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Запрос на получение данных для утилиты лицензирования для превью ОУ
        /// </summary>
        private async System.Threading.Tasks.Task<UnitScopesPreviewDtoCollection> GetLicensingUnitScopesPreview()
        {
            // The request passes the selected scope, the All filter, the configured extensions and
            // the binding id. After ConfigureAwait(false), the lines following the await may run
            // off the UI thread. IsBusy drops to false between the unit and employee requests and
            // goes back to true for the second one.
            IsBusy = true;
            var result = await UnitsModel.Instance.GetLicensingUnitScopesPreview(_context.SelectedScopeId, UnitLicenseFilter.All, _context.Configuration.Extensions, _context.BindingId).ConfigureAwait(false);
            IsBusy = false;
            return result;
        }

        /// <summary>
        /// Запрос на получение данных для утилиты лицензирования для превью сотрудников
        /// </summary>
        private async System.Threading.Tasks.Task<DriverScopesPreviewDtoCollection> GetLicensingDriverScopesPreview()
        {
            IsBusy = true;
            // Same as the unit request, but through DriversModel with DriverLicenseFilter.All.
            var result = await DriversModel.Instance.GetLicensingDriverScopesPreview(_context.SelectedScopeId, DriverLicenseFilter.All, _context.Configuration.Extensions, _context.BindingId).ConfigureAwait(false);
            IsBusy = false;
            return result;
        }

        /// <summary>
        /// Удаление пустых объектов в дереве
        /// </summary>
        private List<CheckableTreeItem> RemoveEmpty(Dictionary<int, CheckableTreeItem> itemsDict)
        {
            // Works on a copy of the dictionary's values, so the dictionary itself is left
            // unchanged. Only scope nodes are checked, so unit and employee leaves are never
            // removed.
            List<CheckableTreeItem> itemsList = new List<CheckableTreeItem>(itemsDict.Count);
            foreach (var item in itemsDict)
            {
                itemsList.Add(item.Value);
            }
            bool hasChanges;
            List<CheckableTreeItem> result;
            // Repeats until a pass removes nothing, because removing an empty node can leave its
            // parent empty. Example: scope A's only child is scope B, which has no units. If A is
            // checked first, pass one keeps A and removes B, pass two removes A, and pass three
            // changes nothing and ends with an empty list.
            do
            {
                hasChanges = false;
                result = new List<CheckableTreeItem>();
                foreach (var item in itemsList)
                {
                    if (item == null)
                        continue;
                    if (item.Items.Count == 0)
                    {
                        // The childless node is detached from every parent it is listed under and
                        // left out of result, so later passes no longer see it.
                        foreach (var parent in item.Parents.ToArray())
                            parent?.Items.Remove(item);
                        hasChanges = true;
                    }
                    else
                        result.Add(item);
                }
                itemsList = result;
            } while (hasChanges);
            return result;
        }

        /// <summary>
        /// Проверка привязки лицензии
        /// </summary>
        public bool Validate()
        {
            // Only reports IsValid; within this class only TerminalsAfterLoadAction sets it to
            // true.
            return IsValid;
        }

        /// <summary>
        /// Действия при переходе на следующий шаг мастера
        /// </summary>
        public override bool ApplyPageChanges()
        {
            // Nothing to commit, because the load has already written its results to the context,
            // so moving on always succeeds.
            return true;
        }

        /// <summary>
        /// Отменить мастер
        /// </summary>
        public override void Cancel()
        {
            _tokenSource.Cancel();
        }

        #endregion Открытые методы

        #region Закрытые методы

        #region Обработчик событий

        /// <summary>
        /// Действие после загрузки дерева с ТС
        /// </summary>
        private void TerminalsAfterLoadAction()
        {
            // Runs through BeginInvokeInUiThread after the enabled branches finish, and replaces
            // the preload header with the loaded header and comment.
            IsValid = true;

            Header = Resources.WizardBasic_objectsAfterLoad;
            Comment = Resources.WizardBasic_terminalsAfterLoadComment;
        }
        #endregion Обработчик событий

        #endregion Закрытые методы
    }
}
