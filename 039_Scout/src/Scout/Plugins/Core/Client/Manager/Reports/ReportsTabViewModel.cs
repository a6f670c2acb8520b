using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Scout.Infrastructure;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.Logging;
using Scout.Platform.Metadata.SupportedServices;
using Scout.Plugins.Core.Client.Capabilities;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Reports.ScopesWizards;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Client.Manager.Scopes.Features;
using Scout.Plugins.Core.Client.Manager.Units.ScopesWizards;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Reports.DataSources;
using Scout.Plugins.Core.Client.Stimulsoft;
using Scout.Plugins.Core.Units;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.CustomReports;
using Scout.Plugins.Core.Reports.CustomReports.Statistics;
using Scout.Plugins.Core.Reports.CustomReports.Statistics.Rmp;
using Scout.Plugins.Core.Reports.CustomReports.Template;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Stimulsoft.Services;
using Scout.Plugins.Core.Reports.Targets;
using Scout.Plugins.Core.Reports.Templates;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.CoreReports;
using ReportTemplateRequests;
using ReportTemplateDialogs;
using ScopeCheckWizard;
using ReportTargetErrorCode = Scout.Plugins.Core.Reports.CustomReports.ReportTargetErrorCode;

namespace Scout.Plugins.Core.Client.Manager.Reports
{
	/// <summary>
	/// Feature ViewModel for reports feature
	/// </summary>
	public class ReportsTabViewModel : ViewModelBase, IScopeTabViewModel, IScopeTabCanBeBusy
	{

		#region Fields

		/// <summary>
		/// Report templates repository to access the data
		/// </summary>
		private readonly IReportTemplatesRepository _reportTemplatesRepository;

		/// <summary>
		/// Units repository to access the data
		/// </summary>
		private readonly IUnitsRepository _unitsRepository;

		/// <summary>
		/// Reports designer service to show reports designer
		/// </summary>
		private readonly IReportsDesignerService _reportsDesignerService;

		/// <summary>
		/// Function to access scopes of the object. Used by the move wizard
		/// </summary>
		private readonly Func<ScopeDto[]> _getScopes;

		/// <summary>
		/// Collection of report templates
		/// </summary>
		private ObservableCollection<ReportTemplateViewModel> _items;

		/// <summary>
		/// Selected report template
		/// </summary>
		private ReportTemplateViewModel _selectedItem;

		/// <summary>
		/// Current scope info
		/// </summary>
		private IScopeInfo _scopeInfo;

		/// <summary>
		/// Indicates whether the current account is admin
		/// </summary>
		private readonly bool _isUserAdmin;

		/// <summary>
		/// Indicates whether the platform configuration type is "Xl"
		/// </summary>
		private bool _isXl;

		/// <summary>
		/// Service to obtain report statistics plugin
		/// </summary>
		private ICustomReportStatisticsService _reportStatisticsService;

		#endregion
		
		/// <summary>
		/// Default constructor
		/// </summary>
		public ReportsTabViewModel(
			IReportTemplatesRepository reportTemplatesRepository,
			IUnitsRepository unitsRepository,
			IReportsDesignerService reportsDesignerService,
			ICustomReportStatisticsService reportStatisticsService,
			Func<ScopeDto[]> getScopes
			)
		{
			// Initialize Busy state
			_busyState = new ScopeTabBusyState(false, Resources.UnitsModule_UnitsBusyIndicatorLoading);

			if (reportTemplatesRepository == null)
				throw new ArgumentNullException("reportTemplatesRepository");
			if (unitsRepository == null)
				throw new ArgumentNullException("unitsRepository");
			if (reportsDesignerService == null)
				throw new ArgumentNullException("reportsDesignerService");
			if (getScopes == null)
				throw new ArgumentNullException("getScopes");
			_reportTemplatesRepository = reportTemplatesRepository;
			_unitsRepository = unitsRepository;
			_reportsDesignerService = reportsDesignerService;
			_getScopes = getScopes;
			_reportStatisticsService = reportStatisticsService;

			// The admin flag is captured once at construction; a session that starts later does
			// not change it.
			var session = ScoutServerConnection.Instance.CurrentSession;
			_isUserAdmin = session != null && session.IsAdmin();
			_isXl = IsXlPlatform();

			#region Initialize commands

			_addCommand = new DelegateCommand(OnAdd, CanAdd);
			_deleteCommand = new DelegateCommand(OnDelete, CanDelete);
			_editCommand = new DelegateCommand(OnEdit, CanEdit);
			RefreshCommand = new DelegateCommand(Refresh, CanRefresh);

			#endregion

			this.PropertyChanged += OnPropertyChanged;
		}

		/// <summary>
		/// Sets the current scope for this feature
		/// </summary>
		/// <param name="scopeInfo">Scope to set</param>
		public void SetCurrentScope(IScopeInfo scopeInfo)
		{
			_scopeInfo = scopeInfo;
			RaiseCommandCanExecuteChanged();
		}

		/// <summary>
		/// Refreshes the current view model
		/// </summary>
		public void Refresh()
		{
			if (CanRefresh())
			{
				RefreshCore(true);
			}
		}

		/// <summary>
		/// Handler of property change events
		/// </summary>
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A busy change re-evaluates all commands, since every CanExecute check depends on
			// IsBusy, and notifies listeners of the tab's busy state.
			if (e.PropertyName == "IsBusy")
			{
				RaisePropertyChanged("BusyTitle");
				RaisePropertyChanged("BusyState");
				RaiseCommandCanExecuteChanged();

				OnBusyChanged(BusyState);
				return;
			}

			if (e.PropertyName == "SelectedItem")
			{
				RaiseCommandCanExecuteChanged();
				return;
			}
		}

		#region Helper methods

		/// <summary>
		/// Checks whether the current user can create, update or delete report templates
		/// </summary>
		private bool CanUserManageTemplates()
		{
			// Templates cannot be managed if this view model is busy
			if (IsBusy)
				return false;
			var scopeInfo = _scopeInfo;
			// Positions never allow template management; templates of a position are only listed.
			if(scopeInfo == null || scopeInfo.IsPosition)
				// Templates cannot be managed if no scope is active
				return false;
			if (!scopeInfo.RoleId.HasValue)
				// Templates cannot be managed
				return false;
			// Only scopes whose role id is 2 or higher can manage templates; a scope without a
			// role id cannot.
			return scopeInfo.RoleId.Value >= 2;
		}

		/// <summary>
		/// Checks whether the platform model value is "Xl"
		/// </summary>
		private bool IsXlPlatform()
		{
			var task = CapabilityModel.Instance.GetCapabilitiesAsync(SupportedServicesMetadataView.Key);
			// The wait uses a zero timeout, so this check never blocks the constructor: if the
			// capabilities are not already available the platform is treated as not "Xl", and the
			// value is never re-evaluated later because it is computed once here.
			if (!task.Wait(TimeSpan.Zero))
				return false;

			var supportedServicesMetadataView = new SupportedServicesMetadataView(task.Result);
			return "Xl".Equals(supportedServicesMetadataView.PlatformConfigurationType, StringComparison.InvariantCultureIgnoreCase);
		}

		private async Task<ReportData> RequestReport(ReportTemplateRequest reportTemplateRequest)
		{
			var units = reportTemplateRequest.Units.Select(u => u.Id).ToArray();

			var targets = new ReportTargetCollection(new ReportTargetInfo(ReportTargetType.Unit, ReportTargetCardinality.Many), units);

			var response = await ReportsModel.Instance.RequestReport(
				new ReportRequestInfo(CoreReportId.CustomReport, new DateTimeRange(reportTemplateRequest.Begin, reportTemplateRequest.End), targets,
					new CustomReportSettings(GetSettings()),
					new ReportColumnCollection(), ClientReportDataSource.Report,
					ScoutServerConnection.Instance.CurrentUser.UiCultureName,
					ScoutServerConnection.Instance.CurrentUser.UiCultureName));
			return response;
		}

		/// <summary>
		/// Opens designer view for a new report
		/// </summary>
		private async Task OpenReportForNewTemplate()
		{
			try
			{
				var reportTemplateRequest = GetReportTemplateRequest(true);
				if (reportTemplateRequest == null)
					return;

				// The busy state is cleared right after the request so the message box and
				// designer are not shown under the busy indicator; the finally block clears it
				// again for the error paths.
				BusyState = new ScopeTabBusyState(true, Resources.ReportTemplatesViewModel_RequestReportTemplateDataSourceBusyIndicator);
				var response = await RequestReport(reportTemplateRequest);
				BusyState = new ScopeTabBusyState(false, null);

				string message;
				if (IsResponseInvalid(response, out message))
				{
					DialogHelper.ShowMessage(message);
					return;
				}

				// IsResponseInvalid has already rejected null reports and null statistics data, so
				// the dereference below can rely on them.
				var statistic = response?.Report as CustomReport;

				_reportsDesignerService.ShowDesigner(new ReportTemplateDesignerData
				{
					ReportTemplate = new ReportTemplateDto(),
					StatisticsData = statistic.DataSource.StatisticsData,
					ReportTemplateRequest = reportTemplateRequest,
					SaveAsCallback = reportTemplateDto =>
					{
						return PreviewWizardSave(reportTemplateDto, reportTemplateRequest.ScopesAssignment, true);
					}
				});
			}
			finally
			{
				BusyState = new ScopeTabBusyState(false, null);
			}
		}

		/// <summary>
		/// Opens designer view for an existing report
		/// </summary>
		private async Task OpenReportFromExistingTemplate()
		{
			try
			{
				var reportTemplateRequest = GetReportTemplateRequest(false);
				if (reportTemplateRequest == null)
					return;
				BusyState = new ScopeTabBusyState(true, Resources.ReportTemplatesViewModel_RequestReportTemplateDataSourceBusyIndicator);
				var response = await RequestReport(reportTemplateRequest);
				BusyState = new ScopeTabBusyState(false, null);

				string message;
				if (IsResponseInvalid(response, out message))
				{
					DialogHelper.ShowMessage(message);
					return;
				}

				var statistic = response?.Report as CustomReport;

				_reportsDesignerService.ShowDesigner(new ReportTemplateDesignerData
				{
					ReportTemplate = SelectedItem.OriginalObject.Clone(),
					StatisticsData = statistic.DataSource.StatisticsData,
					ReportTemplateRequest = reportTemplateRequest,
					SaveCallback = reportTemplateDto =>
					{
						return PreviewWizardSave(reportTemplateDto, reportTemplateRequest.ScopesAssignment);
					},
					SaveAsCallback = reportTemplateDto =>
					{
						return PreviewWizardSave(reportTemplateDto, reportTemplateRequest.ScopesAssignment, true);
					}
				});
			}
			finally
			{
				BusyState = new ScopeTabBusyState(false, null);
			}
		}

		/// <summary>
		/// Requests statistics data for the units of the report template request
		/// </summary>
		private async Task<ICustomReportStatistics[]> GetStatistics(ReportTemplateRequest reportTemplateRequest)
		{
			// The token comes from a source that is never cancelled or kept, so the statistics
			// request cannot be cancelled from here.
			var cancellationToken = new CancellationTokenSource().Token;
			var unitIds = reportTemplateRequest.Units.Select(d => d.Id).ToArray();
			var settings = CustomReportStatisticsController.Instance.GetAllStatisticsSettings();

			var request = new CustomReportStatisticRequestEx
			{
				UnitIds = unitIds,
				Begin = reportTemplateRequest.Begin,
				End = reportTemplateRequest.End,
				TimeZone = ScoutServerConnection.Instance.CurrentUser?.TimeZoneOlsonId,
				UserName = ScoutServerConnection.Instance.CurrentSession?.UserName ?? string.Empty,
				AccountId = ScoutServerConnection.Instance.CurrentSession?.UserId ?? 0,
				CustomReportSettings = new CustomReportSettings(settings)
			};

			return await _reportStatisticsService.GetStatisticsDataAsync(request, cancellationToken);
		}

		private bool IsResponseInvalid(ReportData reportResponse, out string message)
		{
			if (reportResponse == null)
			{
				message = Resources.ReportTemplatesViewModel_ErrorDataSource;
				return true;
			}

			if (reportResponse.ErrorCode == ReportErrorCode.TooManyObjectsRequested)
			{
				message = Resources.ReportTemplatesViewModel_TooManyObjectsRequested;
				return true;
			}

			var statistic = reportResponse?.Report as CustomReport;
			message = string.Empty;

			if (statistic == null || statistic.DataSource == null || statistic.DataSource.StatisticsData == null)
			{
				message = Resources.ReportTemplatesViewModel_ErrorDataSource;
				return true;
			}

			var statisticsData = statistic.DataSource.StatisticsData;
			// An empty statistics array is reported as too many objects requested, because this
			// case is handled the same way as the explicit TooManyObjectsRequested error code.
			if (statisticsData.Length == 0)
			{
				message = Resources.ReportTemplatesViewModel_TooManyObjectsRequested;
				return true;
			}

			// Any single access-denied unit error in any statistics entry rejects the whole
			// response, even if other units returned data.
			foreach (var data in statisticsData)
			foreach (var error in data.UnitsError)
			{
				if (error.ErrorCode == ReportTargetErrorCode.AccessDenied)
				{
					message = Resources.ReportTemplatesViewModel_NoUnitsSelectedMessage;
					return true;
				}
			}

			// Only the first statistics entry is inspected here; an RMP statistics entry with zero
			// units is reported with the same message as an oversized request.
			if (statisticsData[0] is CustomRmpReportStatistics rmpStatistic && rmpStatistic.Units.Count == 0)
			{
				message = Resources.ReportTemplatesViewModel_TooManyObjectsRequested;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Gets the report template request object
		/// </summary>
		/// <returns>ReportTemplateRequest for the current scope to build a report template</returns>
		private ReportTemplateRequest GetReportTemplateRequest(bool createReportFromBegin)
		{
			ReportTemplateRequest templateRequest = null;

			// IsBusy has no setter shown here besides the inherited one; BusyState is the property
			// that raises the "IsBusy" change that re-evaluates the commands.
			IsBusy = true;
			UnitScopesPreviewDto[] units;
			try
			{
				// A failure to load unit previews is logged and shown to the user, and null is
				// returned so the caller opens no designer.
				units = _unitsRepository.GetUnitScopesPreviews(new ObjectIdRequest(_scopeInfo.Id)).UnitPreviews;
			}
			catch (Exception exception)
			{
				LogManager.ExceptionLog.ErrorException(
					string.Format(null, "{0}.{1}", typeof(ReportsTabViewModel).FullName, nameof(ReportsTabViewModel.GetReportTemplateRequest)),
					exception);
				DialogHelper.ShowAlertMessage(string.Format(Resources.ReportTemplatesViewModel_GetUnitScopesPreviewsFailure, exception.Message));
				return templateRequest;
			}
			finally
			{
				IsBusy = false;
			}

			var currentScopeInfo = _scopeInfo;
			int[] assignedIds, unassignedIds;
			if (createReportFromBegin)
			{
				// A new template is assigned by default to the company scope, when the scope has
				// one, and to the current scope itself.
				var scopes = new List<Int32>();
				if (currentScopeInfo.CompanyId.HasValue)
					scopes.Add(currentScopeInfo.CompanyId.Value);
				scopes.Add(currentScopeInfo.Id);
				assignedIds = scopes.ToArray();
				unassignedIds = new int[] { };
			}
			else
			{
				// Editing an existing template passes the same scope id array as both the assigned
				// and unassigned ids; this may be null when the repository response is null.
				assignedIds = unassignedIds = _reportTemplatesRepository.GetScopeIdsByReportTemplateId((ObjectIdRequest)SelectedItem.OriginalObject.ReportTemplateId)?.Ids;
			}
			var viewModel = new ReportTemplateRequestViewModel(units, createReportFromBegin, _getScopes, assignedIds, unassignedIds);

			var view = new ReportTemplateRequestView();
			view.Model = viewModel;

			ReportTemplateRequest request = null;
			DialogHelper.ShowWindow(
				view,
				viewModel,
				dialogResult =>
				{
					if (dialogResult != true)
						return;
					request = viewModel.BuildRequest();
				});

			// Stays null unless the dialog closes with a true result, which the callers treat as
			// cancellation.
			return request;
		}

		/// <summary>
		/// Refreshes templates of the current object
		/// </summary>
		private List<ReportTemplateViewModel> GetReportTemplates()
		{
			// Positions and other scopes use different repository queries for their templates.
			var templates = _scopeInfo.IsPosition
				? _reportTemplatesRepository.GetReportTemplatesForPosition((ObjectIdRequest)_scopeInfo.Id)
				: _reportTemplatesRepository.GetReportTemplatesForScope((ObjectIdRequest)_scopeInfo.Id);
			
			if (templates?.ReportTemplates == null)
				return new List<ReportTemplateViewModel>();

			var ret = new List<ReportTemplateViewModel>();
			// Sorting by id after name keeps templates with equal names in a stable order; null
			// entries are skipped.
			foreach (var template in templates.ReportTemplates.OrderBy(x => x.Name).ThenBy(x => x.ReportTemplateId))
			{
				if (template != null)
					ret.Add(new ReportTemplateViewModel(template));
			}
			return ret;
		}

		/// <summary>
		/// Raises CanExecuteChanged event for all available commands
		/// </summary>
		private void RaiseCommandCanExecuteChanged()
		{
			AddCommand.RaiseCanExecuteChanged();
			EditCommand.RaiseCanExecuteChanged();
			DeleteCommand.RaiseCanExecuteChanged();
			RefreshCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Gets list of statistics settings
		/// </summary>
		/// <returns>List of statistics settings</returns>
		private List<ICustomReportSettings> GetSettings()
		{
			var statisticTypeIds = CustomReportStatisticsController.Instance.GetAllStatisticInfo().Select(s => s.StatisticTypeId).ToList();
			var converter = new CustomReportTemplateSettingsConverter();
			return converter.Convert(statisticTypeIds);
		}

		#endregion

		#region Commands

		/// <summary>
		/// 'Add' command handler
		/// </summary>
		private async void OnAdd()
		{
			await OpenReportForNewTemplate();
		}

		/// <summary>
		/// 'Edit' command handler. Opens designer view.
		/// </summary>
		private async void OnEdit()
		{
			await OpenReportFromExistingTemplate();
		}

		/// <summary>
		/// Wizard Save command handler
		/// </summary>
		private bool PreviewWizardSave(ReportTemplateDto reportTemplateDto, ObjectScopesAssignment scopesAssignment, bool saveAsNew = false)
		{
			try
			{
				// The dialog edits a clone, so cancelling the name dialog leaves the designer's
				// DTO untouched; the original is only updated from the result after a successful
				// save.
				var dtoForWizard = reportTemplateDto.Clone();

				var editReportTemplateViewModel = new ReportTemplateDialogViewModel(dtoForWizard);
				EditReportTemplateView editView = new EditReportTemplateView() { Model = editReportTemplateViewModel };
				var saved = true;
				if (saveAsNew)
				{
					DialogHelper.ShowWindow(editView, editReportTemplateViewModel, dialogResult =>
					{
						if (dialogResult != true)
						{
							saved = false;
							return;
						}

						BusyState = new ScopeTabBusyState(true, Resources.UnitsModule_UnitsBusyIndicatorSaving);
						var result = editReportTemplateViewModel.GetReportTemplate();
						if (!SaveChanges(result, scopesAssignment))
						{
							saved = false;
							return;
						}
						// The list is updated based on whether the designer's DTO is new: a new
						// one becomes a new, selected list item, otherwise the selected item is
						// refreshed with the saved result.
						if (reportTemplateDto.IsNew())
						{
							var reportTemplateViewModel = new ReportTemplateViewModel(result);
							Items.Add(reportTemplateViewModel);
							SelectedItem = reportTemplateViewModel;
						}
						else
						{
							SelectedItem.Update(result);
						}
						reportTemplateDto.Update(result);
					});
					// This relies on the dialog callback having run before ShowWindow returns; the
					// flag stays true if the callback did not run.
					return saved;
				}
				else
				{
					// Even when the save fails, the selected item is still updated from the DTO
					// below, and the method returns false.
					if (!SaveChanges(reportTemplateDto, scopesAssignment))
					{
						saved = false;
					}

					SelectedItem.Update(reportTemplateDto);

					return saved;
				}
			}
			catch (Exception e)
			{
				ExceptionPolicy.Instance.HandleException(e);
				return false;
			}
			finally
			{
				// Runs on every exit path so the busy indicator set inside the dialog callback is
				// always cleared, even after an exception.
				RaiseCommandCanExecuteChanged();
				BusyState = new ScopeTabBusyState(false, null);
			}
		}

		/// <summary>
		/// Validates whether the 'Add' command can be executed
		/// </summary>
		/// <returns>True if command can be executed, false otherwise</returns>
		private bool CanAdd()
		{
			return CanUserManageTemplates();
		}

		/// <summary>
		/// Persists report template changes
		/// </summary>
		/// <param name="reportTemplateDto">Report template to save</param>
		/// <param name="scopesAssignment">Scopes to save for the report template</param>
		/// <returns></returns>
		private bool SaveChanges(ReportTemplateDto reportTemplateDto, ObjectScopesAssignment scopesAssignment)
		{
			var isSuccess = false;
			if (reportTemplateDto.IsNew())
			{
				reportTemplateDto.ReportTypeId = CoreReportId.CustomReport;
				var createResponse = _reportTemplatesRepository.CreateReportTemplate(reportTemplateDto);
				isSuccess = createResponse?.Result == true && createResponse.Id != null;
				if (isSuccess)
				{
					// The new id is written back into the DTO so that callers, which add or update
					// the list item from this object, see the created template's id.
					reportTemplateDto.ReportTemplateId = createResponse.Id.Value;
					// A new template is only assigned scopes; unassignment is passed as an empty
					// array because a freshly created template has none to remove.
					_reportTemplatesRepository.AssignReportTemplateScopes(new ObjectScopesAssignment(createResponse.Id.Value, scopesAssignment.AssignedScopeIds, new int[] { }));
				}
			}
			else
			{
				var updateResponse = _reportTemplatesRepository.UpdateReportTemplate(reportTemplateDto);
				// The scopes call is skipped when both lists are null or empty, so saving an
				// unchanged template makes only the update request. Success depends only on the
				// update response, not on the assignment call.
				if ((scopesAssignment.AssignedScopeIds != null && scopesAssignment.AssignedScopeIds.Length > 0) ||
					(scopesAssignment.UnassignedScopeIds != null && scopesAssignment.UnassignedScopeIds.Length > 0))
				{
					_reportTemplatesRepository.AssignReportTemplateScopes(new ObjectScopesAssignment(reportTemplateDto.ReportTemplateId, scopesAssignment.AssignedScopeIds, scopesAssignment.UnassignedScopeIds));
				}

				isSuccess = updateResponse?.Result == true;
			}

			if (!isSuccess)
			{
				DialogHelper.ShowAlertMessage(Resources.ReportTemplatesViewModel_SaveChangesError);
				return false;
			}

			return true;
		}

		/// <summary>
		/// 'Delete' command handler
		/// </summary>
		private void OnDelete()
		{
			DialogHelper.ShowQuestion(Resources.ReportTemplatesViewModel_DeleteReportTemplate, Delete, MessageButtons.YesNo, Resources.ReportTemplatesViewModel_DeleteReportTemplateTitle);
		}

		/// <summary>
		/// Deletes report template if user confirms this action
		/// </summary>
		/// <param name="dialogResult">Confirmation dialog result</param>
		public void Delete(bool? dialogResult)
		{
			if (dialogResult != true)
			{
				return;
			}

			// The list item is removed only after the server confirms deletion; a failed or null
			// response leaves the list unchanged without telling the user.
			var response = _reportTemplatesRepository.DeleteReportTemplate((ObjectIdRequest)SelectedItem.OriginalObject.ReportTemplateId);
			if (response?.Result != true)
			{
				return;
			}

			Items.Remove(SelectedItem);
		}

		/// <summary>
		/// Validates whether the 'Delete' command can be executed
		/// </summary>
		/// <returns>True if command can be executed, false otherwise</returns>
		private bool CanDelete()
		{
			return SelectedItem != null && CanUserManageTemplates();
		}

		/// <summary>
		/// Validates whether the 'Edit' command can be executed
		/// </summary>
		/// <returns>True if command can be executed, false otherwise</returns>
		private bool CanEdit()
		{
			return SelectedItem != null && CanUserManageTemplates();
		}

		/// <summary>
		/// 'Move' command handler
		/// </summary>
		private void OnMove()
		{
			ReportTemplateSelectionPage context = new ReportTemplateSelectionPage(_getScopes);
			// The wizard context receives the current scope id and copies of the list items, so
			// changes made in the wizard do not touch the items shown in this tab.
			context.SelectedIndex = _scopeInfo.Id;
			context.Items = Items.Select(x => new ReportTemplateViewModel(x.OriginalObject)).ToList();
			context.SelectedUnitIds = new HashSet<int>();
			ScopesWelcomeModel welcomeModel = new ScopesWelcomeModel(context);
			WelcomePageView welcome = new WelcomePageView();
			welcome.SetViewModel(welcomeModel);
			ReportTemplateSelectionStep movePage = new ReportTemplateSelectionStep(context);
			ReportTemplatesPageView view = new ReportTemplatesPageView();
			view.SetViewModel(movePage);
			ScopeCheckPageViewModel scopes = new ScopeCheckPageViewModel(context);
			ScopesMovementPageView scopesView = new ScopesMovementPageView();
			scopesView.SetViewModel(scopes);
			ScopeAssignmentPage endPage = new ScopeAssignmentPage(context);
			FinishPageView endView = new FinishPageView();
			endView.SetViewModel(endPage);
			Wizard.Show(new DataWizardWorkflow(new List<WizardPage>
			{
				new WizardPage(welcome, welcomeModel, Resources.WelcomePageViewModel_PageTitle),
				new WizardPage(view, movePage, Resources.MovePageViewModel_PageTitle),
				new WizardPage(scopesView, scopes, Resources.ScopesPageViewModel_PageTitle),
				new WizardPage(endView, endPage, Resources.FinishPageViewModel_PageTitle)
			}),
			Resources.ReportTemplatesViewModel_MoveCommandToolTip, result =>
			{
				if (result != true)
				{
					return;
				}
				// A completed move wizard calls RefreshCore with false, which does not reload the
				// template list.
				RefreshCore(false);
			}, true);
		}

		/// <summary>
		/// Validates whether the 'Move' command can be executed
		/// </summary>
		/// <returns>True if command can be executed, false otherwise</returns>
		private bool CanMove()
		{
			return SelectedItem != null && CanUserManageTemplates();
		}

		/// <summary>
		/// Refreshes the current view model's data
		/// </summary>
		/// <param name="shouldUpdateItems">Determines whether items need updating</param>
		/// <param name="callback">The callback that will be called when items are not updated</param>
		private void RefreshCore(bool shouldUpdateItems, Action callback = null)
		{
			// When no reload is wanted, or no scope is set, only the callback runs, deferred to
			// the UI thread.
			if (!shouldUpdateItems || _scopeInfo == null)
			{
				ThreadExtensions.BeginInvokeInUiThread(() => callback?.Invoke());
				return;
			}

			var templates = GetReportTemplates();
			Items = new ObservableCollection<ReportTemplateViewModel>(templates);
		}

		/// <summary>
		/// Validates whether the 'Refresh' command can be executed
		/// </summary>
		/// <returns>True if command can be executed, false otherwise</returns>
		private bool CanRefresh()
		{
			return !IsBusy;
		}

        #endregion  //Commands
        #region Properties

        /// <summary>
        /// Gets a value indicating whether current user is admin
        /// </summary>
        public bool IsUserAdmin => _isUserAdmin;

	    /// <summary>
		/// Gets a value indicating whether the platform configuration type is "Xl"
		/// </summary>
		public bool IsXl => _isXl;

		/// <summary>
		/// Gets busy message for this view model
		/// </summary>
		public string BusyTitle { get { return _busyState.BusyTitle; } }

		/// <summary>
		/// Gets a value indicating whether the view model is busy
		/// </summary>
		public override bool IsBusy { get { return _busyState.IsBusy; } }

		/// <summary>
		/// Gets the busy state
		/// </summary>
		public ScopeTabBusyState BusyState
		{
			get
			{
				return _busyState;
			}
			private set
			{
				// Setting an equal state raises no change, so listeners and commands are only
				// notified on a real transition.
				if (Equals(_busyState, value))
					return;

				_busyState = value;
				RaisePropertyChanged("IsBusy");
			}
		}
		private ScopeTabBusyState _busyState;

		ScopeTabBusyState IScopeTabCanBeBusy.BusyState
		{
			get { return BusyState; }
		}

		private void OnBusyChanged(ScopeTabBusyState state)
		{
			var handler = BusyChanged;
			if (handler != null)
				handler(this, state);
		}

		public event EventHandler<ScopeTabBusyState> BusyChanged;

		/// <summary>
		/// Collection of report templates
		/// </summary>
		public ObservableCollection<ReportTemplateViewModel> Items
		{
			get { return _items; }
			set
			{
				if (ReferenceEquals(_items, value))
					return;
				_items = value;
				RaisePropertyChanged("Items");
			}
		}

		/// <summary>
		/// Selected report template
		/// </summary>
		public ReportTemplateViewModel SelectedItem
		{
			get { return _selectedItem; }
			set
			{
				if (ReferenceEquals(_selectedItem, value))
					return;
				_selectedItem = value;
				RaisePropertyChanged("SelectedItem");
			}
		}

		/// <summary>
		/// Gets Add Command
		/// </summary>
		public DelegateCommand AddCommand
		{
			get { return _addCommand; }
		}
		private readonly DelegateCommand _addCommand;

		/// <summary>
		/// Gets Delete Command
		/// </summary>
		public DelegateCommand DeleteCommand
		{
			get { return _deleteCommand; }
		}
		private readonly DelegateCommand _deleteCommand;

		/// <summary>
		/// Gets Edit Command
		/// </summary>
		public DelegateCommand EditCommand
		{
			get { return _editCommand; }
		}
		private readonly DelegateCommand _editCommand;

		/// <summary>
		/// Gets Move Command
		/// </summary>
		public DelegateCommand MoveCommand { get; set; }

		/// <summary>
		/// Gets Refresh Command
		/// </summary>
		public DelegateCommand RefreshCommand { get; private set; }

		#endregion
	}
}
