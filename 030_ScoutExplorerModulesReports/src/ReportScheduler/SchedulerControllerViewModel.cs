/*
 * Drives the report scheduler's task list: it holds every scheduled report task received from the
 * server, shows a subset filtered by title, and exposes add, edit, duplicate, delete, delete-all
 * and build commands. Add, edit and duplicate first chain asynchronous requests for unit groups,
 * scope unit counts, drivers and mail templates (edit and duplicate also request scopes). Then, on
 * the UI thread, they open a twelve-page wizard whose close handler sends the create or update
 * request. Each server call sets IsBusy and refreshes command state, and clears it when the
 * response comes back. SetReports must be called before any command can run, and SetReportTasks
 * replaces the whole list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Scout.Explorer.Modules.Reports.CoreReports;
using Scout.Explorer.Modules.Reports.Properties;
using Scout.Explorer.Modules.Reports.ReportScheduler.Wizard;
using Scout.Explorer.Modules.Reports.Pages;
using Scout.Explorer.Modules.Reports.SchedulerMailContentSettings;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Infrastructure.Client.Explorer.Docking;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core;
using Scout.Plugins.Core.Client;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Client.Drivers;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Reports.DataSources;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Scheduling;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;
using Scout.Plugins.Core.Reports.Serialization;
using TimeZone = Scout.Infrastructure.TimeZone.TimeZoneController;

namespace Scout.Explorer.Modules.Reports.ReportScheduler
{
  public class SchedulerControllerViewModel : ViewModelBase, IDockable
  {
    #region Common fields

    /// <summary>
    /// Stays null until SetReports runs, and IsEnabled reads exactly that, so every command is
    /// disabled until report types arrive.
    /// </summary>
    private ReportTypeViewModel[] _reportTypes;
    /// <summary>
    /// Wizard state captured when an add or edit wizard is confirmed. Add passes it to the next
    /// wizard so that wizard starts from the last choices; it is null before the first confirmed
    /// wizard.
    /// </summary>
    private SchedulerWizardState _wizardState;

    /// <summary>
    /// Data source types stored by SetConfiguration and handed to every wizard context; it stays
    /// null until that call.
    /// </summary>
    private IReadOnlyList<ReportDataSourceType> _availableDataSourceTypes;

    /// <summary>
    /// Fixed id of the built-in mail template. GetStandardMailContentTemplate uses it, and Add
    /// falls back to it when no template is selected.
    /// </summary>
    private static readonly Guid StandartMailTemplateId = new Guid("F729EFBB-451A-49D7-AD28-ADEEED28FDE8");

    #endregion

    #region Task Grid Fields

    /// <summary>
    /// The rows the grid shows: either all of _tasks or the ones whose title matches SearchText.
    /// Add and delete change it in place, alongside _tasks, so the two stay in step without
    /// refiltering.
    /// </summary>
    private ObservableCollection<TaskItemViewModel> _filteredTasks;
    /// <summary>
    /// Full task list kept apart from the filter so that clearing the search can restore every row.
    /// </summary>
    private List<TaskItemViewModel> _tasks;
    private bool _isVisible;
    private string _deleteAllToolTip;
    private string _searchText;

    #endregion

    #region Task Commands Fields

    #endregion

    #region Constructors

    /// <summary>
    /// Commands are created before the lists because InvalidateCommands, reached through the
    /// DeleteAllToolTip and FilteredTasks setters, needs them. The connection subscription made
    /// here is removed in OnUserClosing.
    /// </summary>
    public SchedulerControllerViewModel()
    {
      AddCommand = new DelegateCommand(Add, CanAdd);
      EditCommand = new DelegateCommand<object>(Edit, CanEdit);
      DeleteCommand = new DelegateCommand<object>(Delete, CanDelete);
      DeleteAllCommand = new DelegateCommand(DeleteAll, CanDeleteAll);
      DuplicateCommand = new DelegateCommand<object>(Duplicate, CanDuplicate);
      BuildCommand = new DelegateCommand<object>(Build, CanBuild);

      _tasks = new List<TaskItemViewModel>();
      _filteredTasks = new ObservableCollection<TaskItemViewModel>();
      _searchText = string.Empty;
      DeleteAllToolTip =
        Resources.SchedulerControllerView_DeleteAllCommand;

      // Connect and disconnect events re-evaluate every command, because each CanExecute check
      // includes IsConnected.
      ScoutServerConnection.Instance.ConnectionStateChanged += OnConnectionStateChanged;
    }

    #endregion

    #region Task Grid Properties

    public ObservableCollection<TaskItemViewModel> FilteredTasks
    {
      get { return _filteredTasks; }
      // The whole collection is swapped rather than edited, so listeners get one property change.
      // Commands are refreshed here because CanDeleteAll depends on FilteredTasks.Count.
      private set
      {
        // Reference check only: assigning a new collection with the same items still raises the
        // change.
        if (_filteredTasks == value)
          return;
        _filteredTasks = value;
        RaisePropertyChanged("FilteredTasks");
        InvalidateCommands();
      }
    }

    #endregion

    #region Task Comands Properties

    /// <summary>
    /// Going from hidden to visible re-sorts the list by title; later changes while visible do not.
    /// No property change is raised.
    /// </summary>
    public bool IsVisible
    {
      get { return _isVisible; }
      set
      {
        if (!_isVisible && value)
          SortTasks();
        _isVisible = value;
      }
    }
    
    public bool IsEnabled
    {
      get { return _reportTypes != null; }
    }

    public String SearchText
    {
      get { return _searchText; }
      // A null value is ignored, so the filter can't be cleared by binding null; callers clear it
      // with an empty string.
      set
      {
        if (value == null) return;

        if (_searchText == value) return;
        _searchText = value; 
        // The trimmed text is used for matching, but the emptiness test below checks the untrimmed
        // field. A search of three spaces therefore takes the filtered branch, matches the empty
        // string and shows every task, yet with the 'found' tooltip.
        var searchText = _searchText.ToLower().Trim();

        if (string.IsNullOrEmpty(_searchText))
        {
          FilteredTasks = new ObservableCollection<TaskItemViewModel>(_tasks);
          DeleteAllToolTip =
            Resources.SchedulerControllerView_DeleteAllCommand;
        }
        else
        {
          // Case-insensitive substring match on Title. For example, 'ily' matches a task titled
          // 'Daily fuel'.
          var searchedTasks = _tasks.Where(p => p.Title.IndexOf(searchText, StringComparison.InvariantCultureIgnoreCase) >= 0);
          FilteredTasks = new ObservableCollection<TaskItemViewModel>(searchedTasks);
          DeleteAllToolTip =
          Resources.SchedulerControllerView_DeleteAllFoundCommand;
        }

        RaisePropertyChanged("SearchText");
      }
    }

    public string DeleteAllToolTip
    {
      get { return _deleteAllToolTip; }
      // Raises the change on every set, even when the text is unchanged.
      set
      {
        _deleteAllToolTip = value;
          RaisePropertyChanged("DeleteAllToolTip");
        }
    }

    #endregion

    #region Task Comands

    public DelegateCommand AddCommand { get; private set; }

    public DelegateCommand<object> DeleteCommand { get; private set; }

    public DelegateCommand<object> EditCommand { get; private set; }

    public DelegateCommand<object> DuplicateCommand { get; private set; }

    public DelegateCommand DeleteAllCommand { get; private set; }

    public DelegateCommand<object> BuildCommand { get; private set; }

    #endregion

    #region Task Commands Logic

    /// <summary>
    /// Every Can* check reads the live connection state and IsBusy, so InvalidateCommands must run
    /// after any change to either.
    /// </summary>
    private bool CanAdd()
    {
      return IsEnabled && !IsBusy && IsConnected;
    }

    private bool CanEdit(object task)
    {
      return IsEnabled && !IsBusy && task != null && IsConnected;
    }

    /// <summary>
    /// Duplicating needs the rules of both adding and editing, because it opens the edit-style
    /// wizard for a given task but saves the result as a new task.
    /// </summary>
    private bool CanDuplicate(object task)
    {
      return CanAdd() && CanEdit(task);
    }

    private bool CanDelete(object task)
    {
      return IsEnabled && !IsBusy && task != null && IsConnected;
    }

    private bool CanDeleteAll()
    {
      return IsEnabled && !IsBusy && FilteredTasks.Count > 0 && IsConnected;
    }

    private bool CanBuild(object task)
    {
      return IsEnabled && !IsBusy && task != null && IsConnected;
    }

    private bool IsConnected
    {
      get { return ScoutServerConnection.Instance.IsConnected; }
    }

    private SchedulerWizardWorkflow CreateWizardWorkflow(SchedulerWizardContext wizardContext)
    {
      // If the time zone controller is missing, an empty list is used. Zones are sorted by UTC
      // offset, and the null-conditional lets null entries through the sort.
      var availableTimeZones = (TimeZone.Instance?.GetTimeZones() ?? new Scout.Infrastructure.TimeZone.ScoutTimeZoneInfo[0])
        .OrderBy(tz => tz?.UtcOffset).ToList();

      // Each page's view model gets the same wizardContext, so all pages read and write one shared
      // set of choices.
      var page1ViewModel = new TargetSelectionPageViewModel(wizardContext);
      var page1View = new TargetSelectionPageView {ViewModel = page1ViewModel};

      var page2ViewModel = new ReportsPageViewModel(wizardContext);
      var page2View = new ReportsPageView {Model = page2ViewModel};

      var page3ViewModel = new NeverTimeSettingsViewModel(wizardContext);
      var page3View = new NeverTimeSettingsView {ViewModel = page3ViewModel};

      var page4ViewModel = new OneTimeSettingsViewModel(wizardContext);
      var page4View = new OneTimeSettingsView {ViewModel = page4ViewModel};

      var page5ViewModel = new DailyTimeSettingsViewModel(wizardContext);
      var page5View = new DailyTimeSettingsView {ViewModel = page5ViewModel};

      var page6ViewModel = new WeeklyTimeSettingsViewModel(wizardContext);
      var page6View = new WeeklyTimeSettingsView {ViewModel = page6ViewModel};

      var page7ViewModel = new MonthlyTimeSettingsViewModel(wizardContext);
      var page7View = new MonthlyTimeSettingsView {ViewModel = page7ViewModel};

      // Only the three extended period pages (daily, weekly, monthly) receive the time zone list.
      var page8ViewModel = new DailyExTimeSettingsViewModel(wizardContext, availableTimeZones);
      var page8View = new DailyExTimeSettingsView { ViewModel = page8ViewModel };

      var page9ViewModel = new WeeklyExTimeSettingsViewModel(wizardContext, availableTimeZones);
      var page9View = new WeeklyExTimeSettingsView { ViewModel = page9ViewModel };

      var page10ViewModel = new MonthlyExTimeSettingsViewModel(wizardContext, availableTimeZones);
      var page10View = new MonthlyExTimeSettingsView { ViewModel = page10ViewModel };

      var page11ViewModel = new EmailsPageViewModel(wizardContext);
      var page11View = new EmailsPageView {ViewModel = page11ViewModel};

      var page12ViewModel = new MailContentSettingsViewModel(wizardContext);
      var page12View = new MailContentSettingsView {ViewModel = page12ViewModel};

      // Page order in this array is the order handed to the workflow; the first page is target
      // selection and the last is mail content.
      var pages = new[]
      {
        new WizardPage(page1View, page1ViewModel), new WizardPage(page2View, page2ViewModel),
        new WizardPage(page3View, page3ViewModel), new WizardPage(page4View, page4ViewModel),
        new WizardPage(page5View, page5ViewModel), new WizardPage(page6View, page6ViewModel),
        new WizardPage(page7View, page7ViewModel), new WizardPage(page8View, page8ViewModel),
        new WizardPage(page9View, page9ViewModel), new WizardPage(page10View, page10ViewModel),
        new WizardPage(page11View, page11ViewModel), new WizardPage(page12View, page12ViewModel)
      };

      return new SchedulerWizardWorkflow(pages, wizardContext);
    }

    private void Add()
    {
      // The four requests are nested because each callback starts the next. The wizard opens only
      // after units, scope counts, drivers and mail template settings have all returned.
      UnitsModel.Instance.GetUnitGroups(units =>
      {
        UnitsModel.Instance.RequestAvailableScopesAndUnitsCount(unitsGroups =>
        {
          DriversModel.Instance.GetDrivers(drivers =>
          {
            SettingsController.Instance.GetSettings<SchedulerMailContentSetting>(mailContentTemplatesSetting =>
            {
              // The data callbacks give no thread guarantee, so all view model and window work is
              // moved to the UI thread.
              ThreadExtensions.BeginInvokeInUiThread(() =>
              {
                var standardMailContentTemplate = GetStandardMailContentTemplate();
                // The standard template counts as selected when the default id names it or when no
                // default is set.
                var standardMailContentTemplateIsSelected = standardMailContentTemplate.Id == mailContentTemplatesSetting.DefaultTemplateId || mailContentTemplatesSetting.DefaultTemplateId == null;

                var standardTemplateViewModel = new MailContentTemplateViewModel(standardMailContentTemplate, standardMailContentTemplateIsSelected, isStandardTemplate: true);
                var mailContentTemplates = new List<MailContentTemplateViewModel> { standardTemplateViewModel };
                MailContentTemplateViewModel selectedTemplate = null;
                if (standardMailContentTemplateIsSelected)
                  selectedTemplate = standardTemplateViewModel;

                // A custom template whose id equals the default becomes the selected one. If the
                // default id matches neither the standard nor any custom template,
                // selectedTemplate stays null.
                foreach (var mailContentTemplate in mailContentTemplatesSetting.MailTemplates)
                {
                  var isSelected = mailContentTemplate.Id == mailContentTemplatesSetting.DefaultTemplateId;
                  var templateViewModel = new MailContentTemplateViewModel(mailContentTemplate, isSelected, isStandardTemplate: false);
                  mailContentTemplates.Add(templateViewModel);
                  if (isSelected)
                    selectedTemplate = templateViewModel;
                }

                // Remembered state gets a template only if it has none yet. On the first add,
                // _wizardState is null and this block is skipped.
                if (_wizardState != null && _wizardState.SelectedTemplateGuid == null)
                {
                  _wizardState.SelectedTemplateGuid = selectedTemplate?.Id ?? StandartMailTemplateId;
                  // With no selected template, UseCustomMailBody reads as null, which is not true,
                  // so the standard body is used.
                  _wizardState.UseStandardMailBody = selectedTemplate?.UseCustomMailBody != true;
                  _wizardState.MailBody = _wizardState.UseStandardMailBody
                    ? Scout.Plugins.Core.Properties.Resources.Reports_EmailBody
                    : selectedTemplate?.CustomMailBody;
                }

                var wizardContext = new SchedulerWizardContext(
                  units,
                  drivers?.Groups ?? new DriversGroupViewModel[] { },
                  _reportTypes,
                  PrepareDriverGroups(drivers),
                  unitsGroups?.ToArray() ?? new ScopeUnitsCountViewModel[] { },
                  _availableDataSourceTypes,
                  mailContentTemplates.ToArray(),
                  selectedTemplate,
                  _wizardState);

                // The closing callback captures this wizardContext, so OnAddWizardClosed reads the
                // choices the user made in this wizard.
                Scout.Infrastructure.Client.Wizards.Wizard.Show(CreateWizardWorkflow(wizardContext), Title,
                  dialogResult => OnAddWizardClosed(wizardContext, dialogResult), false);
              });
            });
          });
        });
      });
    }

    /// <summary>
    /// Builds new group view models from each non-null group's Group, so the wizard gets objects
    /// separate from those in drivers.Groups. Null drivers or null Groups give an empty array.
    /// </summary>
    private DriversGroupViewModel[] PrepareDriverGroups(DriversCollectionViewModel drivers)
    {
      var preparedDriverGroups = new List<DriversGroupViewModel>(drivers?.Groups?.Length ?? 0);
      foreach (var driversGroup in drivers?.Groups ?? new DriversGroupViewModel[] { })
      {
        if (driversGroup != null)
          preparedDriverGroups.Add(new DriversGroupViewModel(driversGroup.Group));
      }

      return preparedDriverGroups.ToArray();
    }

    /// <summary>
    /// Anything other than a TaskItemViewModel, including null, does nothing. The context is built
    /// from the existing task, and closing leads to the update path.
    /// </summary>
    private void Edit(object item)
    {
      var taskViewModel = item as TaskItemViewModel;
      if (taskViewModel == null)
        return;

      UnitsModel.Instance.GetUnitGroups(units =>
      {
        UnitsModel.Instance.RequestAvailableScopesAndUnitsCount(unitsGroups =>
        {
          DriversModel.Instance.GetDrivers(drivers =>
          {
            ScopesModel.Instance.RequestGetAvailableScopes(scopes =>
            {
              SettingsController.Instance.GetSettings<SchedulerMailContentSetting>(mailContentTemplatesSetting =>
              {
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                  // This constructor overload takes the task itself instead of the wizard state
                  // and a preselected template. The order of its arguments differs from the call
                  // in Add.
                  var wizardContext = new SchedulerWizardContext(
                    units,
                    drivers?.Groups ?? new DriversGroupViewModel[] { },
                    PrepareDriverGroups(drivers),
                    unitsGroups?.ToArray() ?? new ScopeUnitsCountViewModel[] { },
                    _reportTypes,
                    _availableDataSourceTypes,
                    CreateTaskMailContentTemplates(mailContentTemplatesSetting),
                    taskViewModel);

                  Scout.Infrastructure.Client.Wizards.Wizard.Show(CreateWizardWorkflow(wizardContext), Title,
                    dialogResult => OnEditWizardClosed(wizardContext, dialogResult), false);
                });
              });
            });
          });
        });
      });
    }

    /// <summary>
    /// Same data loading and context as Edit, but the wizard closes through OnAddWizardClosed, so
    /// confirming creates a new task instead of changing the source task.
    /// </summary>
    private void Duplicate(object item)
    {
      var taskViewModel = item as TaskItemViewModel;
      if (taskViewModel == null)
        return;

      UnitsModel.Instance.GetUnitGroups(units =>
      {
        UnitsModel.Instance.RequestAvailableScopesAndUnitsCount(unitsGroups =>
        {
          DriversModel.Instance.GetDrivers(drivers =>
          {
            ScopesModel.Instance.RequestGetAvailableScopes(scopes =>
            {
              SettingsController.Instance.GetSettings<SchedulerMailContentSetting>(mailContentTemplatesSetting =>
              {
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                  var wizardContext = new SchedulerWizardContext(
                    units,
                    drivers?.Groups ?? new DriversGroupViewModel[] { },
                    PrepareDriverGroups(drivers),
                    unitsGroups?.ToArray() ?? new ScopeUnitsCountViewModel[] { },
                    _reportTypes,
                    _availableDataSourceTypes,
                    CreateTaskMailContentTemplates(mailContentTemplatesSetting),
                    taskViewModel);
                  // при дублировании скидываем имя задачи, выделена подсветкой как обязательное поле
                  wizardContext.TaskName = string.Empty;

                  Scout.Infrastructure.Client.Wizards.Wizard.Show(CreateWizardWorkflow(wizardContext), Title,
                    dialogResult => OnAddWizardClosed(wizardContext, dialogResult), false);
                });
              });
            });
          });
        });
      });
    }

    /// <summary>
    /// Builds the same standard-first template list as Add does, marking the default as selected,
    /// but without picking a selected template or touching _wizardState.
    /// </summary>
    private MailContentTemplateViewModel[] CreateTaskMailContentTemplates(SchedulerMailContentSetting mailContentTemplatesSetting)
    {
      var _mailContentTemplatesList = new List<MailContentTemplateViewModel>();

      var standardMailContentTemplate = GetStandardMailContentTemplate();
      var standardMailContentTemplateIsSelected = standardMailContentTemplate.Id == mailContentTemplatesSetting.DefaultTemplateId || mailContentTemplatesSetting.DefaultTemplateId == null;

      _mailContentTemplatesList.Add(new MailContentTemplateViewModel(standardMailContentTemplate, standardMailContentTemplateIsSelected, isStandardTemplate: true));

      foreach (var mailContentTemplate in mailContentTemplatesSetting.MailTemplates)
      {
        var isSelected = mailContentTemplate.Id == mailContentTemplatesSetting.DefaultTemplateId;
        _mailContentTemplatesList.Add(new MailContentTemplateViewModel(mailContentTemplate, isSelected, isStandardTemplate: false));
      }
      return _mailContentTemplatesList.ToArray();
    }


    /// <summary>
    /// Returns a new object on every call, always carrying StandartMailTemplateId and the localized
    /// standard name.
    /// </summary>
    public SchedulerMailContentTemplate GetStandardMailContentTemplate()
    {
      var name = Resources.SchedulerControllerViewModel_StandardTemplateName;
      return new SchedulerMailContentTemplate(StandartMailTemplateId, name, false, null);
    }

    /// <summary>
    /// Builds the task on demand regardless of its period; rows without a ReportTask are ignored.
    /// </summary>
    private void Build(object item)
    {
      var taskViewModel = item as TaskItemViewModel;
      if (taskViewModel?.ReportTask == null)
        return;

      BuildReport(taskViewModel.ReportTask);
    }

    private void OnAddWizardClosed(SchedulerWizardContext reportContext, bool? dialogResult)
    {
      // A null (dismissed) or false result leaves everything unchanged.
      if (!dialogResult.GetValueOrDefault())
        return;

      // Captured before any server call, so the next Add starts from these choices even if the
      // create request fails.
      _wizardState = reportContext.GetState();

      var request = reportContext.GetReportCreateTaskRequest();

      IsBusy = true;
      InvalidateCommands();

      // The template setting is saved without a callback, in parallel with the create request; its
      // outcome doesn't affect what follows.
      SettingsController.Instance.SaveSettings(new ISetting[] { reportContext.GetSchedulerReportTemplateSetting() }, null);

      ReportsModel.Instance.RequestAddReportTask(request, response =>
      {
        // On failure, or when the server returns no id, only the busy state is cleared; no row is
        // added.
        if (response == null || !response.Result || response.Id == null)
        {
          IsBusy = false;
          InvalidateCommands();

          return;
        }

        // With no session, the owner id falls back to 0.
        var userId = ScoutServerConnection.Instance?.CurrentSession?.UserId ?? default(int);
        // The row is built locally from the request plus the server-assigned id, not fetched back
        // from the server.
        var reportTaskDto = new ScheduledReportTaskDtoV2(
          response.Id.Value, request.Name, request.CustomMailBody, request.UseCustomMailBody,
          userId, request.ReportTargets, request.Templates, request.SchedulingPeriod,
          request.TimeSettings, request.OutputFormat, request.EMails,
          request.BlindCopyEMails, request.CustomCultureName, request.CustomUiCultureName, 
          request.CustomTimezoneOlsonId, request.CustomMailTemplateId);

        // Clearing the search first resets FilteredTasks to a full copy of _tasks. Inserting into
        // both at index 0 then puts the new task at the top of the grid, whatever filter was
        // active.
        SearchText = "";
        var viewModel = new TaskItemViewModel(reportTaskDto);
        FilteredTasks.Insert(0, viewModel);
        _tasks.Insert(0, viewModel);

        // One-time tasks are built straight after creation through BuildReport, using the begin
        // and end times stored in their settings.
        if (reportTaskDto.SchedulingPeriod == SchedulingPeriod.OneTime)
          BuildReport(reportTaskDto);

        IsBusy = false;
        InvalidateCommands();
      });
    }

    private void OnEditWizardClosed(SchedulerWizardContext wizardContext, bool? dialogResult)
    {
      if (!dialogResult.HasValue || !dialogResult.Value)
        return;
      _wizardState = wizardContext.GetState();

      // A null task from the context ends the method before any busy state is set.
      var task = wizardContext.GetReportTask();
      if (task == null)
        return;

      // The row is looked up only among the filtered rows and is updated at once, before the
      // server confirms.
      var taskItem = FilteredTasks.FirstOrDefault(t => t.ReportTask.Id == task.Id);
      if (taskItem != null)
        taskItem.ReportTask = task;

      IsBusy = true;
      InvalidateCommands();

      SettingsController.Instance.SaveSettings(new ISetting[] { wizardContext.GetSchedulerReportTemplateSetting() }, null);

      var request = new ScheduledReportUpdateTaskRequestV2(
        task.Id, task.Name, task.CustomMailBody, task.UseCustomMailBody,
        task.ReportTargets, task.Templates, task.SchedulingPeriod, task.TimeSettings,
        task.OutputFormat, task.EMails,
        task.BlindCopyEMails, task.CustomCultureName, task.CustomUiCultureName,
        task.CustomTimezoneOlsonId, task.CustomMailTemplateId);

      ReportsModel.Instance.RequestUpdateReportTask(request, response =>
      {
        // The finally block clears the busy state even when the response is a failure or
        // BuildReport throws.
        try
        {
          if (response == null || !response.Result)
            return;

          if (taskItem != null)
          {
            // Assigned again after success, then one-time tasks are built the same way as in
            // OnAddWizardClosed.
            taskItem.ReportTask = task;
            if (taskItem.ReportTask.SchedulingPeriod == SchedulingPeriod.OneTime)
              BuildReport(taskItem.ReportTask);
          }
        }
        finally
        {
          IsBusy = false;
          InvalidateCommands();
        }
      });
    }

    /// <summary>
    /// Sends one report request per non-null template, all sharing the same time range, targets and
    /// time zone. If either end of the range can't be computed, nothing is requested.
    /// </summary>
    private void BuildReport(ScheduledReportTaskDtoV2 taskItem)
    {
      var currentTime = DateTimeHelper.Now;

      var beginTime = GetNextExecuteBeginTime(currentTime, taskItem);
      var endTime = GetNextExecuteEndTime(currentTime, taskItem);
      if (beginTime == null || endTime == null)
        return;

      foreach (var t in taskItem.Templates.ToArray())
      {
        if (t == null)
          continue;

        // A culture set on a template overrides the task's culture only when it is non-empty. The
        // time zone always comes from the task.
        var reportRequestInfo = new ReportRequestInfo(t.ReportTypeId, new DateTimeRange(beginTime.Value, endTime.Value),
          ConvertToReportTargetCollection(taskItem.ReportTargets), t.ReportSettings,
          ConvertToReportColumnCollection(t.ReportColumns), ReportDataSourceTypeConverter.Convert(t.DataSourceType),
          !string.IsNullOrEmpty(t.CustomCultureName) ? t.CustomCultureName : taskItem.CustomCultureName,
          !string.IsNullOrEmpty(t.CustomUiCultureName) ? t.CustomUiCultureName : taskItem.CustomUiCultureName,
          taskItem.CustomTimezoneOlsonId);

        ReportsModel.Instance.RequestReport(reportRequestInfo);
      }
    }

    private static ReportTargetCollection ConvertToReportTargetCollection(ScheduledReportTargetCollectionDto info)
    {
      // Target ids are copied into a new array through a List.
      return new ReportTargetCollection(ConvertToReportTargetInfo(info.ReportTargetInfo), new List<int>(info.TargetIds).ToArray());
    }

    private static ReportTargetInfo ConvertToReportTargetInfo(ScheduledReportTargetInfo info)
    {
      return new ReportTargetInfo(info.ReportTargetType, info.ReportTargetCardinality);
    }

    private static ReportColumnCollection ConvertToReportColumnCollection(
      IReadOnlyList<ScheduledReportColumnData> reportColumns)
    {
      // Null or empty input gives an empty collection instead of null.
      if ((reportColumns == null) || (reportColumns.Count == 0))
        return new ReportColumnCollection(new ReportColumn[] { });

      var repColumns = new List<ReportColumn>(reportColumns.Count);
      foreach (var column in reportColumns)
      {
        if (column == null)
          continue;

        var reportColumn = ConvertToReportColumn(column);
        if (reportColumn != null)
          repColumns.Add(reportColumn);
      }

      return new ReportColumnCollection(repColumns.ToArray());
    }

    private static ReportColumn ConvertToReportColumn(ScheduledReportColumnData reportColumn)
    {
      if (reportColumn == null)
        return null;
      return new ReportColumn(reportColumn.Name, reportColumn.Title, reportColumn.IsVisible);
    }

    /// <summary>
    /// Works out the start of the reporting window from the task's period type. The fixed periods
    /// end at yesterday 23:59:59, so daily covers yesterday and weekly covers the last seven whole
    /// days. For a current time of Wednesday 14:00, weekly gives Wednesday a week earlier at 00:00.
    /// </summary>
    private DateTime? GetNextExecuteBeginTime(DateTime currentTime, ScheduledReportTaskDtoV2 taskItem)
    {
      try
      {
        if (taskItem.TimeSettings is SchedulingDailyPeriodSettings)
        {
          var yesterday = currentTime.AddDays(-1);
          return yesterday.Date;
        }

        if (taskItem.TimeSettings is SchedulingWeeklyPeriodSettings)
        {
          var lastWeek = currentTime.AddDays(-7);
          return lastWeek.Date;
        }

        if (taskItem.TimeSettings is SchedulingMonthlyPeriodSettings)
        {
          // AddMonths keeps the day number but clamps it to the target month's length, so on the
          // 31st after a 30-day month the begin date is the 30th at 00:00.
          var lastMonth = currentTime.AddMonths(-1);
          return lastMonth.Date;
        }


        if (taskItem.TimeSettings is SchedulingDailyExPeriodSettings)
        {
          var daySettings = taskItem.TimeSettings as SchedulingDailyExPeriodSettings;

          var periodBeginTime = daySettings.PeriodBeginTime;
          // Today or yesterday, at midnight, plus the configured begin time of day.
          var currentDay = daySettings.PeriodBeginDay == DailyExPeriodDay.Today ? currentTime.Date : currentTime.Date.AddDays(-1).Date;

          return currentDay + periodBeginTime;
        }

        if (taskItem.TimeSettings is SchedulingWeeklyExPeriodSettings)
        {
          var weekSettings = taskItem.TimeSettings as SchedulingWeeklyExPeriodSettings;

          var periodBegin = weekSettings.PeriodBegin;
          var currentRussianMonday = GetCurrentRussianMonday(currentTime);
          // The begin day is counted as an offset from this week's Monday, then its time of day is
          // added. For a Thursday current time, the Monday is three days back, and an offset of -7
          // gives the previous week's Monday.
          return currentRussianMonday.AddDays(periodBegin.DaysOffsetFromCurrentMonday) + periodBegin.TimeOfDay;
        }

        // Extended monthly always starts at 00:00 on the first day of the previous calendar month.
        if (taskItem.TimeSettings is SchedulingMonthlyExPeriodSettings)
        {
          var lastMonth = currentTime.AddMonths(-1);
          var currentMonth = lastMonth.Date;

          return new DateTime(currentMonth.Year, currentMonth.Month, 1, 0, 0, 0);
        }

        // Never and one-time periods carry explicit bounds, which are returned as they are. Any
        // other settings type, including null, gives null.
        if (taskItem.TimeSettings is SchedulingNeverPeriodSettings)
          return (taskItem.TimeSettings as SchedulingNeverPeriodSettings).BeginDateTime;
        if (taskItem.TimeSettings is SchedulingOneTimePeriodSettings)
          return (taskItem.TimeSettings as SchedulingOneTimePeriodSettings).BeginDateTime;
      }
      catch (Exception error)
      {
        // Errors are logged, and returning null makes BuildReport skip the task.
        LogManager.ExceptionLog.ErrorException(error);
        return null;
      }

      return null;
    }

    /// <summary>
    /// Mirror of GetNextExecuteBeginTime for the end of the window. The three fixed periods all end
    /// one second before today's midnight, at yesterday 23:59:59.
    /// </summary>
    private DateTime? GetNextExecuteEndTime(DateTime currentTime, ScheduledReportTaskDtoV2 taskItem)
    {
      try
      {
        if (taskItem.TimeSettings is SchedulingDailyPeriodSettings)
        {
          var today = currentTime.Date;
          return today.AddSeconds(-1);
        }

        if (taskItem.TimeSettings is SchedulingWeeklyPeriodSettings)
        {
          var today = currentTime.Date;
          return today.AddSeconds(-1);
        }

        if (taskItem.TimeSettings is SchedulingMonthlyPeriodSettings)
        {
          var today = currentTime.Date;
          return today.AddSeconds(-1);
        }

        if (taskItem.TimeSettings is SchedulingDailyExPeriodSettings)
        {
          var daySettings = taskItem.TimeSettings as SchedulingDailyExPeriodSettings;

          var periodEndTime = daySettings.PeriodEndTime;
          // Today or yesterday, at midnight, plus the configured end time of day, so a window can
          // span from yesterday into today.
          var currentDay = daySettings.PeriodEndDay == DailyExPeriodDay.Today
            ? currentTime.Date
            : currentTime.AddDays(-1).Date;

          return currentDay + periodEndTime;
        }

        if (taskItem.TimeSettings is SchedulingWeeklyExPeriodSettings)
        {
          var weekSettings = taskItem.TimeSettings as SchedulingWeeklyExPeriodSettings;

          var periodEnd = weekSettings.PeriodEnd;
          var currentRussianMonday = GetCurrentRussianMonday(currentTime);
          return currentRussianMonday.AddDays(periodEnd.DaysOffsetFromCurrentMonday) + periodEnd.TimeOfDay;
        }

        // Extended monthly ends at 23:59:59 on the last day of the previous month, with
        // DaysInMonth handling month lengths and leap years.
        if (taskItem.TimeSettings is SchedulingMonthlyExPeriodSettings)
        {
          var lastMonth = currentTime.AddMonths(-1);
          var currentMonth = lastMonth.Date;
          var lastDayInMonth = DateTime.DaysInMonth(currentMonth.Year, currentMonth.Month);

          return new DateTime(currentMonth.Year, currentMonth.Month, lastDayInMonth, 23, 59, 59);
        }

        if (taskItem.TimeSettings is SchedulingNeverPeriodSettings)
          return (taskItem.TimeSettings as SchedulingNeverPeriodSettings).EndDateTime;
        if (taskItem.TimeSettings is SchedulingOneTimePeriodSettings)
          return (taskItem.TimeSettings as SchedulingOneTimePeriodSettings).EndDateTime;
      }
      catch (Exception error)
      {
        LogManager.ExceptionLog.ErrorException(error);
        return null;
      }

      return null;
    }

    /// <summary>
    /// Returns midnight of the Monday that starts baseTime's week, with weeks running Monday to
    /// Sunday. For example, a Sunday gives -6 and lands on the Monday six days earlier.
    /// </summary>
    private static DateTime GetCurrentRussianMonday(DateTime baseTime)
    {
      var offset = 0;
      switch (baseTime.DayOfWeek)
      {
        case DayOfWeek.Sunday:
          offset = -6;
          break;
        case DayOfWeek.Saturday:
          offset = -5;
          break;
        case DayOfWeek.Friday:
          offset = -4;
          break;
        case DayOfWeek.Thursday:
          offset = -3;
          break;
        case DayOfWeek.Wednesday:
          offset = -2;
          break;
        case DayOfWeek.Tuesday:
          offset = -1;
          break;
        case DayOfWeek.Monday:
          offset = 0;
          break;
      }

      return baseTime.AddDays(offset).Date;
    }

    /// <summary>
    /// Removes a single task. The row leaves both lists only after the server reports success, so a
    /// failed delete leaves the grid unchanged.
    /// </summary>
    private void Delete(object item)
    {
      var taskViewModel = item as TaskItemViewModel;
      if (taskViewModel?.ReportTask == null)
        return;

      var removeTaskIds = new[] { taskViewModel.ReportTask.Id };

      IsBusy = true;
      InvalidateCommands();

      ReportsModel.Instance.RequestDeleteReportTasks(removeTaskIds, response =>
      {
        if (response == null || !response.Result)
        {
          IsBusy = false;
          InvalidateCommands();
          return;
        }

        FilteredTasks.Remove(taskViewModel);
        _tasks.Remove(taskViewModel);

        IsBusy = false;
        InvalidateCommands();
      });
    }

    private void DeleteAll()
    {
      // A non-empty search means only the found tasks will go, so the question and caption change
      // to say so.
      var question = _searchText.Length > 0
        ? Resources.SchedulerControllerView_DeleteAllFoundQuestion
        : Resources.SchedulerControllerView_DeleteAllQuestion;
      
      var caption = _searchText.Length > 0
        ? Resources.SchedulerControllerView_DeleteAllFoundCaption
        : Resources.SchedulerControllerView_DeleteAllCaption;

      // Only a confirmed Yes (true) deletes; No or a dismissed dialog does nothing.
      DialogHelper.ShowQuestion(question, b =>
      {
        if (b == true)
        {
          // Ids are taken from the visible rows at the moment of confirming; rows without a
          // ReportTask are skipped.
          var removeTaskIds = FilteredTasks.Where(t => t.ReportTask != null).Select(t => t.ReportTask.Id).ToArray();

          IsBusy = true;
          InvalidateCommands();

          ReportsModel.Instance.RequestDeleteReportTasks(removeTaskIds, response =>
          {
            if (response == null || !response.Result)
            {
              IsBusy = false;
              InvalidateCommands();
              return;
            }

            // A filter is hiding some tasks, so _tasks is rebuilt without the deleted ids. Entries
            // without a ReportTask are dropped here as well.
            if (FilteredTasks.Count < _tasks.Count)
            {
              // We only wants to remove the tasks from the tasks which could be deleted
              var removeTaskIdsHash = new HashSet<int>(removeTaskIds);
              // Initial capacity is the expected remaining count, but never below 4.
              var tasks = new List<TaskItemViewModel>(Math.Max(_tasks.Count - removeTaskIdsHash.Count, 4));
              foreach (var task in _tasks)
              {
                if (task?.ReportTask == null)
                  continue;

                if (!removeTaskIdsHash.Contains(task.ReportTask.Id))
                  tasks.Add(task);
              }

              _tasks = tasks;
            }
            else
            {
              // When all tasks were visible, every one was deleted, so the full list is simply
              // cleared.
              _tasks.Clear();
            }

            // The grid is emptied even though the search text stays. Rows hidden by the filter
            // come back only when the search text changes.
            FilteredTasks = new ObservableCollection<TaskItemViewModel>();

            IsBusy = false;
            InvalidateCommands();
          });
        }
      }, MessageButtons.YesNo, caption);
    }

    /// <summary>
    /// An empty property name in the change event tells bindings that every property may have
    /// changed. Each listed command then re-queries its Can* method.
    /// </summary>
    private void InvalidateCommands()
    {
      RaisePropertyChanged(string.Empty);
      AddCommand.RaiseCanExecuteChanged();
      BuildCommand.RaiseCanExecuteChanged();
      EditCommand.RaiseCanExecuteChanged();
      DeleteCommand.RaiseCanExecuteChanged();
      DeleteAllCommand.RaiseCanExecuteChanged();
    }

    private void OnConnectionStateChanged(object sender, ConnectionStateEventArgs connectionStateEventArgs)
    {
      InvalidateCommands();
    }

    public void SetReports(IEnumerable<ReportTypeViewModel> reports)
    {
      // Materialized once so that IsEnabled turns true and every later wizard gets the same array.
      _reportTypes = reports.ToArray();
      InvalidateCommands();
    }

    /// <summary>
    /// Replaces the whole task list from a server snapshot. Running tasks whose templates can't all
    /// be built move to the interrupted group, and interrupted tasks are shown with an error flag
    /// and text. Tasks without TimeSettings are dropped, and the result is sorted by title.
    /// </summary>
    public void SetReportTasks(ScheduledReportTaskDtoCollectionV2 tasks)
    {
      if (tasks == null)
        return;

      List<ScheduledReportTaskDtoV2> runningTaskDtos = null;
      // Copied into a new list so that adding running tasks below doesn't change the server's
      // collection.
      List<ScheduledReportTaskDtoV2> interruptedTaskDtos = tasks.InterruptedTasks != null ? new List<ScheduledReportTaskDtoV2>(tasks.InterruptedTasks) : null;
      // Running tasks are split only when there are any. Interrupted tasks from the server are
      // kept either way.
      if (tasks.RunningTasks != null && tasks.RunningTasks.Count != 0)
      {
        runningTaskDtos = new List<ScheduledReportTaskDtoV2>(tasks.RunningTasks.Count);
        interruptedTaskDtos = interruptedTaskDtos ?? new List<ScheduledReportTaskDtoV2>();
        foreach (var taskDto in tasks.RunningTasks)
        {
          if (taskDto == null)
            continue;

          if (CanBuildTask(taskDto))
          {
            runningTaskDtos.Add(taskDto);
          }
          else
          {
            interruptedTaskDtos.Add(taskDto);
          }
        }
      }

      var taskList = new List<TaskItemViewModel>();

      if (interruptedTaskDtos is not null)
      {
        taskList.AddRange(interruptedTaskDtos.Where(currentTask => currentTask?.TimeSettings is not null)
          .Select(currentTask =>
            new TaskItemViewModel(currentTask, true, Resources.SchedulerControllerViewModel_ReportTaskPluginRemovedErrorText)));
      }

      if (runningTaskDtos is not null)
      {
        taskList.AddRange(runningTaskDtos.Where(currentTask => currentTask?.TimeSettings is not null)
          .Select(currentTask => new TaskItemViewModel(currentTask)));
      }

      // Clearing the search first makes the freshly set FilteredTasks the full list, not a
      // filtered view of old data.
      SearchText = "";
      taskList = taskList.OrderBy(t => t.Title).ToList();
      FilteredTasks = new ObservableCollection<TaskItemViewModel>(taskList);
      _tasks = new List<TaskItemViewModel>(taskList);
    }

    /// <summary>
    /// A task counts as buildable when it has no templates at all. It doesn't when any non-null
    /// template's report type has no registered descriptor or its settings are RawReportSettings.
    /// </summary>
    private static bool CanBuildTask(ScheduledReportTaskDtoV2 task)
    {
      if (task?.Templates == null)
        return true;

      var canBuildReportsFromScheduler = true;
      foreach (var template in task.Templates)
      {
        if (template == null)
          continue;

        if (ReportDescriptionController.Instance.GetDescriptor(template.ReportTypeId) == null
            || template.ReportSettings is RawReportSettings)
        {
          // В таске есть шаблон, для которого нет сборки
          canBuildReportsFromScheduler = false;
          break;
        }
      }
      
      return canBuildReportsFromScheduler;
    }

    /// <summary>
    /// Public so the view can re-sort; IsVisible also calls it. It replaces both lists and drops
    /// any active filter.
    /// </summary>
    public void SortTasks()
    {
      _tasks = _tasks.OrderBy(p => p.Title).ToList();
      FilteredTasks = new ObservableCollection<TaskItemViewModel>(_tasks);

    }

    #endregion

    #region Implementation of IDockable

    public string Title
    {
      get { return Resources.ReportScheduler_Title; }
    }

    public bool CanUserClose
    {
      get { return true; }
    }

    public event EventHandler Closed;

    /// <summary>
    /// Unsubscribing here releases the connection singleton's reference to this view model, so a
    /// closed pane stops receiving connection events. Closing is never cancelled.
    /// </summary>
    public void OnUserClosing(ref bool cancel)
    {
      ScoutServerConnection.Instance.ConnectionStateChanged -= OnConnectionStateChanged;

      Closed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Добавляет информацию о доступных типах источников данных для отчетов.
    /// </summary>
    /// <param name="dataSourceTypes">Доступных в конфигурации типов источников данных для отчетов. Не должно быть null.</param>
    public void SetConfiguration(IReadOnlyList<ReportDataSourceType> dataSourceTypes)
    {
      // Kept as given; later wizard contexts receive this same list.
      _availableDataSourceTypes = dataSourceTypes;
    }

    #endregion
  }
}
