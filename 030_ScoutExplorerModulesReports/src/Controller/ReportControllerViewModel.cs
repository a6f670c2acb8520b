/*
 * Keeps a dockable list of requested reports and drives the report wizard. BuildReport loads unit
 * groups and then drivers asynchronously, then opens a wizard on the UI thread that is seeded from
 * the last confirmed choices or from a drilldown request. When the wizard is confirmed, the code
 * either creates a one-time email task or hands the context's request to BuildReport. Items are
 * created by CreateReport, updated by the UpdateReport overloads, and torn down by RemoveReport,
 * which unhooks their events and closes their docked view or renderer output. Open views are
 * cached per report id in _views. Close must be called to drop the connection subscription made in
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Scout.Explorer.Modules.Reports.CoreReports;
using Scout.Explorer.Modules.Reports.Controller.Wizard;
using Scout.Explorer.Modules.Reports.Report;
using Scout.Explorer.Modules.Reports.Interaction;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Explorer;
using Scout.Infrastructure.Client.Explorer.Docking;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.Drivers;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Reports.Render;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Reports.Scheduling;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;
using Scout.Plugins.Core.Client.DateHelpers;

namespace Scout.Explorer.Modules.Reports.Controller
{
	public class ReportControllerViewModel : ViewModelBase, IDockable
	{
		/// <summary>
		/// Gets the collection of reports that the user has requested.
		/// </summary>
		public ObservableCollection<ReportControllerItemViewModel> Reports { get; }

		/// <summary>
		/// Report types and the ids of visible reports, set by SetReports and handed to every new
		/// wizard context. Both are null until SetReports is called.
		/// </summary>
		private ReportTypeViewModel[] _reportTypes;
		private Guid[] _visibleReportIds;

		/// <summary>
		/// Gets or sets whether the control is visible.
		/// </summary>
		public bool IsVisible { get; set; }

		/// <summary>
		/// Choices from the last confirmed wizard, taken from context.GetRest(). They are reused as
		/// defaults for the next wizard and are null before the first confirmed run.
		/// </summary>
		private WizardSessionSavings _savings;

		/// <summary>
		/// Docked report views keyed by report id. ShowReport and RemoveReport access it under a
		/// lock, and a null entry is treated like a missing one.
		/// </summary>
		private readonly Dictionary<Guid, ReportView> _views;
		/// <summary>
		/// Set by SetConfiguration and passed unchanged into each wizard context. It stays null if
		/// SetConfiguration was never called.
		/// </summary>
		private IReadOnlyList<ReportDataSourceType> _availableDataSourceTypes;
		/// <summary>
		/// Decides whether a fourth page, for delivery, is added to the wizard. The two fields
		/// below are passed only to that page.
		/// </summary>
		private readonly bool _provideDeliveryAlternatives;
		private readonly int _defaultServerPerformanceMs;
		private readonly int? _maxNormalReportWorkloadMinutes;

		public ReportControllerViewModel(bool provideDeliveryAlternatives, int defaultServerPerformanceMs, int? maxNormalReportWorkloadMinutes)
		{
			_views = new Dictionary<Guid, ReportView>();

			_provideDeliveryAlternatives = provideDeliveryAlternatives;
			_defaultServerPerformanceMs = defaultServerPerformanceMs;
			_maxNormalReportWorkloadMinutes = maxNormalReportWorkloadMinutes;

			Reports = new ObservableCollection<ReportControllerItemViewModel>();
			// Any add or remove re-evaluates CanClearReports, so the clear command is enabled
			// exactly while Reports is non-empty.
			Reports.CollectionChanged += OnReportsCollectionChanged;

			BuildReportCommand = new DelegateCommand(() => BuildReport(), CanBuildReport);
			ClearReportsCommand = new DelegateCommand(ClearReports, CanClearReports);

			// The connection is a shared singleton, so this subscription keeps the instance
			// reachable until Close removes it.
			ScoutServerConnection.Instance.ConnectionStateChanged += OnConnectionStateChanged;
		}

		public void SetConfiguration(IReadOnlyList<ReportDataSourceType> dataSourceTypes)
		{
			_availableDataSourceTypes = dataSourceTypes;
		}

		public void Close()
		{
			// Each view is closed in its own try block, so one failing Close does not stop the
			// remaining views from closing.
			foreach (var view in _views)
			{
				var openView = view.Value;

				if (openView != null)
				{
					try
					{
						openView.Close();
					}
					catch (Exception)
					{
						// NOP
					}
				}
			}

			lock (_views)
			{
				_views.Clear();
			}

			ScoutServerConnection.Instance.ConnectionStateChanged -= OnConnectionStateChanged;
		}

		private void OnConnectionStateChanged(object sender, ConnectionStateEventArgs e)
		{
			// Connection events may arrive off the UI thread. CanBuildReport reads IsConnected, so
			// the command refresh is marshalled to the UI thread.
			ThreadExtensions.BeginInvokeInUiThread(() => BuildReportCommand.RaiseCanExecuteChanged());
		}

		public event EventHandler<ReportTemplatesEventArgs> ReportTemplatesChanged;

		/// <summary>
		/// Starts a new reports.
		/// </summary>
		public void BuildReport(ReportWizardRequest wizardRequest = null)
		{
			// Three nested callbacks: unit groups, then drivers, then the UI thread. The wizard
			// opens only after both lookups have called back.
			UnitsModel.Instance.GetUnitGroups(units =>
			{
				DriversModel.Instance.GetDrivers(drivers =>
				{
					ThreadExtensions.BeginInvokeInUiThread(() =>
					{
						// Always empty here, so no units are preselected by this path.
						var selectedUnits = new ScopeUnitsCountViewModel[0];
						WizardSessionSavings savings;

						if (wizardRequest != null)
						{
							// Bei Drilldown werden die Daten des Requests als Standard verwendet
							var request = wizardRequest.Request;

							// Drilldown works on a clone of the saved choices, so the request's
							// values only seed this wizard and do not overwrite _savings. The
							// target ids go into the list that matches the target type; for
							// example, a Driver target fills SelectedDriverIds. Any other type
							// keeps the ids copied from the clone.
							savings = _savings == null ? new WizardSessionSavings() : _savings.Clone();
							savings.SelectedReport = request.ReportTypeId;

							if (request.ReportTargets != null)
							{
								savings.SelectedReportTargetType = request.ReportTargets.ReportTargetInfo;

								if (request.ReportTargets.ReportTargetInfo.ReportTargetType == ReportTargetType.Driver)
								{
									savings.SelectedDriverIds = request.ReportTargets.TargetIds;
								}
								else if (request.ReportTargets.ReportTargetInfo.ReportTargetType == ReportTargetType.Unit)
								{
									savings.SelectedUnitIds = request.ReportTargets.TargetIds;
								}
								else if (request.ReportTargets.ReportTargetInfo.ReportTargetType == ReportTargetType.Scope)
								{
									savings.SelectedScopeIds = request.ReportTargets.TargetIds;
								}
							}

							savings.Range = request.Period;
						}
						else
						{
							// Without a request, the stored savings object itself is passed and
							// may be null.
							savings = _savings;
						}

						// Each non-null driver group is rewrapped with a null second argument, and
						// null groups are skipped. A null drivers result or null Groups yields an
						// empty list.
						var driverGroups = new List<DriversGroupViewModel>(drivers?.Groups?.Length ?? 0);
						foreach (var group in drivers?.Groups ?? new DriversGroupViewModel[0])
						{
							if (group != null)
							{
								driverGroups.Add(new DriversGroupViewModel(group.Group, null));
							}
						}

						// The raw drivers.Groups array and the rebuilt driverGroups are both
						// passed to the context.
						var wizardParams = new ReportWizardContextParams(_reportTypes, _visibleReportIds, _availableDataSourceTypes, drivers != null ? drivers.Groups : new DriversGroupViewModel[0], units, driverGroups.ToArray(), selectedUnits, savings);

						var wizardContext = new ReportWizardContext(wizardParams);

						var selectionModel = new ReportSelectionPageViewModel(wizardContext);
						var selectionPage = new ReportSelectionPageView { ViewModel = selectionModel };

						var territoryModel = new TargetSelectionPageViewModel(wizardContext);
						var territoryPage = new TargetSelectionPageView { Model = territoryModel };

						var settingsModel = new ReportSettingsPageViewModel(wizardContext);
						var settingsPage = new ReportSettingsPageView { Model = settingsModel };

						// Page order is report selection, then targets, then settings, which is
						// also the index order used for the start page below.
						var pages = new List<WizardPage>
						{
							new WizardPage(selectionPage, selectionModel),
							new WizardPage(territoryPage, territoryModel),
							new WizardPage(settingsPage, settingsModel)
						};

						if (_provideDeliveryAlternatives)
						{
							var deliveryModel = new DeliverySelectionPageViewModel(wizardContext, _defaultServerPerformanceMs, _maxNormalReportWorkloadMinutes);
							var deliveryPage = new DeliverySelectionPageView { ViewModel = deliveryModel };
							pages.Add(new WizardPage(deliveryPage, deliveryModel));
						}

						// The start page is the request's Page, or 0 when there is no request or
						// Page is null. For example, a Page of 2 opens directly on the settings
						// page.
						var wizardWorkflow = new ReportWizardWorkflow(pages.ToArray(), (byte)(wizardRequest != null ? (int)(wizardRequest.Page ?? 0) : 0));
						// The callback captures this wizard's context, so OnReportWizardClosed
						// reads the choices from the wizard that was actually closed.
						Scout.Infrastructure.Client.Wizards.Wizard.Show(wizardWorkflow, Title, result => OnReportWizardClosed(result, wizardContext), false);
					});
				});
			});
		}

		private void OnReportWizardClosed(bool? dialogResult, ReportWizardContext context)
		{
			// Cancelling the wizard, or a null result, leaves _savings untouched and sends
			// nothing.
			if (dialogResult != true)
			{
				return;
			}

			// The choices are stored before the report is dispatched, so the next wizard starts
			// from them even if the request later fails.
			_savings = context.GetRest();

			if (context.UseEmailDelivery)
			{
				CreateReportTask(context);
			}
			else
			{
				BuildReport(context.GetReportRequest());
			}

			// Raised after either delivery path, with the context's full report list and its
			// template settings.
			ReportTemplatesChanged?.Invoke(this, new ReportTemplatesEventArgs(context.AllAvailableReports, context.GetReportTemplatesSetting()));
		}

		private void CreateReportTask(ReportWizardContext context)
		{
			// IsBusy is cleared in the response callback on both success and failure, or in the
			// catch block if building the request throws.
			IsBusy = true;

			try
			{
				// The template and task names are made unique with fresh GUIDs.
				var templateName = $"Template {Guid.NewGuid()}";
				var selectedTemplate = CreateReportTemplate(context, templateName);
				var reportTargets = ReportsCheckableTreeHelper.GetReportTargets(context.SelectedReportTargetType, context.SelectedUnits, context.SelectedDrivers, context.SelectedEmployeesGroups, context.SelectedUnitGroups);

				var taskDescription = $"Task {Guid.NewGuid()}";
				// Builds a one-time schedule over the wizard's begin and end times, with the build
				// time set to now, and a single template. The data source falls back to Timescan
				// when no report is selected, and null e-mails become an empty list.
				var reportTask = new ScheduledReportCreateTaskRequestV2(
					taskDescription,
					null,
					false,
					ConvertToScheduledReportTargetCollection(reportTargets),
					new ReadOnlyList<ScheduledReportSettingsTemplateData>(new[]
					{
						ConvertToScheduledReportSettingsTemplateData(context.SelectedReport?.CurrentDataSource ?? ReportDataSourceType.Timescan, selectedTemplate)
					}),
					SchedulingPeriod.OneTime,
					new SchedulingOneTimePeriodSettings
					{
						BeginDateTime = context.BeginDateTime,
						EndDateTime = context.EndDateTime,
						BuildDateTime = DateTimeHelper.Now
					},
					context.OutputFormat,
					new ReadOnlyList<string>(context.EMails ?? new string[0]),
					new ReadOnlyList<string>(new string[0]),
					context.SelectedReportCultureName,
					context.SelectedReportUiCultureName,
					selectedTemplate.CustomTimezoneOlsonId,
					null);

				// A null response, a false Result or a missing Id all count as failure and show an
				// alert. On success the only effect here is clearing IsBusy.
				ReportsModel.Instance.RequestAddVirtualReportTask(reportTask, response =>
				{
					if (response == null || response.Result == false || response.Id == null)
					{
						DialogHelper.ShowAlertMessage("Could not create report task.");
						IsBusy = false;
						return;
					}

					IsBusy = false;
				});
			}
			catch (Exception ex)
			{
				ExceptionPolicy.Instance.HandleException(ex);
				IsBusy = false;
			}
		}

		/// <summary>
		/// Returns null when no report type is selected. The template's columns are wrapped in a
		/// new collection, and its timezone is not set here.
		/// </summary>
		private static ReportSettingsTemplate CreateReportTemplate(ReportWizardContext context, string templateName)
		{
			var selectedReportType = context.SelectedReport;
			if (selectedReportType == null)
			{
				return null;
			}

			var selectedReportSettings = context.SelectedReportSettings;
			var selectedReportColumns = context.SelectedReportColumns;

			var selectedTemplate = new ReportSettingsTemplate
			{
				Id = Guid.NewGuid(),
				ReportTypeId = selectedReportType.ReportTypeId,
				Name = templateName,
				ReportSettings = selectedReportSettings,
				ReportColumns = new ReportColumnCollection(selectedReportColumns),
				CustomCultureName = context.SelectedReportCultureName,
				CustomUiCultureName = context.SelectedReportUiCultureName
			};

			return selectedTemplate;
		}

		/// <summary>
		/// Copies the template into the scheduling DTO field by field, converting its columns and
		/// attaching the given data source type.
		/// </summary>
		private static ScheduledReportSettingsTemplateData ConvertToScheduledReportSettingsTemplateData(ReportDataSourceType dataSourceType, ReportSettingsTemplate selectedReportTemplate)
		{
			return new ScheduledReportSettingsTemplateData(selectedReportTemplate.Id,
				selectedReportTemplate.ReportTypeId,
				selectedReportTemplate.Name,
				selectedReportTemplate.ReportSettings,
				new ReadOnlyList<ScheduledReportColumnData>(ConvertToScheduledReportColumns(selectedReportTemplate.ReportColumns)),
				dataSourceType,
				selectedReportTemplate.CustomCultureName,
				selectedReportTemplate.CustomUiCultureName,
				selectedReportTemplate.CustomTimezoneOlsonId);
		}

		/// <summary>
		/// Copies the target type, cardinality and target ids into the scheduling DTO.
		/// </summary>
		private static ScheduledReportTargetCollectionDto ConvertToScheduledReportTargetCollection(ReportTargetCollection reportTargets)
		{
			return new ScheduledReportTargetCollectionDto(new ScheduledReportTargetInfo(reportTargets.ReportTargetInfo.ReportTargetType, reportTargets.ReportTargetInfo.ReportTargetCardinality),
				new ReadOnlyList<int>(reportTargets.TargetIds));
		}

		private static List<ScheduledReportColumnData> ConvertToScheduledReportColumns(ReportColumnCollection reportColumns)
		{
			// Maps each column's name, visibility and title, keeping their order.
			return reportColumns.ReportColumns.Select(x => new ScheduledReportColumnData(x.Name, x.IsVisible, x.Title)).ToList();
		}

		/// <summary>
		/// The only condition for BuildReportCommand: the server connection must be up.
		/// </summary>
		private bool CanBuildReport()
		{
			return ScoutServerConnection.Instance.IsConnected;
		}

		/// <summary>
		/// Gets a command for starting a new report.
		/// </summary>
		public DelegateCommand BuildReportCommand { get; }

		/// <summary>
		/// Gets a command for clearing the reports collection.
		/// </summary>
		public DelegateCommand ClearReportsCommand { get; }

		private void OnReportsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			ClearReportsCommand.RaiseCanExecuteChanged();
		}

		public void ClearReports()
		{
			// Iterates over a snapshot because RemoveReport removes items from Reports during the
			// loop.
			foreach (var r in Reports.ToList())
			{
				if (r is null)
				{
					continue;
				}

				// Only unfinished reports that have an id are cancelled on the server.
				// CancelReport2 is used when the request, and so the type id, is known; otherwise
				// CancelReport is used.
				if (!r.IsFinished)
				{
					if (r.ReportId != null)
					{
						if (r.ReportRequest != null)
						{
							ReportsModel.Instance?.CancelReport2(r.ReportId.Value, r.ReportRequest.ReportTypeId);
						}
						else
						{
							ReportsModel.Instance?.CancelReport(r.ReportId.Value);
						}
					}
				}

				RemoveReport(r);
			}

			// Clears whatever is left, such as null entries skipped above.
			Reports.Clear();
		}

		private bool CanClearReports()
		{
			return Reports.Count > 0;
		}

		/// <summary>
		/// Null requests are ignored, and exceptions from RequestReport go to ExceptionPolicy.
		/// Reports is not changed here.
		/// </summary>
		public void BuildReport(ReportRequestInfo reportRequest, bool autoDisplay = false)
		{
			try
			{
				if (reportRequest == null)
				{
					return;
				}

				ReportsModel.Instance.RequestReport(reportRequest);
			}
			catch (Exception ex)
			{
				ExceptionPolicy.Instance.HandleException(ex);
			}
		}

		public void UpdateReport(Guid reportId, ReportStatus oldStatus, ReportStatus newStatus)
		{
			// Looks the item up by ReportId. An id with no matching item is silently ignored.
			var report = Reports.FirstOrDefault(r => r.ReportId == reportId);
			if (report == null)
			{
				return;
			}

			OnReportStatusChanged(report, oldStatus, newStatus);
		}

		/// <summary>
		/// reportRequest is only null-checked; the item is still found by reportId.
		/// </summary>
		public void UpdateReport(DateTime timestamp, Guid reportId, ReportRequestInfo reportRequest, ReportData data, bool autoDisplay = false)
		{
			if (reportRequest == null)
			{
				return;
			}

			var report = Reports.FirstOrDefault(r => r.ReportId == reportId);
			if (report == null)
			{
				return;
			}

			OnReportResponseReceived(timestamp, report, data);
		}

		public ReportControllerItemViewModel CreateReport(DateTime timestamp, ReportRequestInfo reportRequest, ReportResponse reportStartResponse, bool autoDisplay = false)
		{
			if (reportRequest == null || reportStartResponse == null)
			{
				return null;
			}

			// Uses the renderer registered for the report type, falling back to the core renderer
			// when none is registered.
			if (!ReportRenderController.Instance.TryGetReportRenderer(reportRequest.ReportTypeId, out var renderer))
			{
				renderer = new CoreStimulsoftReportRenderer();
			}

			var item = new ReportControllerItemViewModel(renderer)
			{
				AutoDisplay = autoDisplay
			};
			item.StartReport(reportRequest, reportStartResponse, timestamp);

			// These three handlers are removed again in RemoveReport.
			item.ReportRemoving += OnReportRemoving;
			item.ReportDisplaying += OnReportDisplaying;
			item.ReportCanceling += OnReportCanceling;

			// New reports go to index 0, so the list shows the newest first.
			Reports.Insert(0, item);
			ClearReportsCommand.RaiseCanExecuteChanged();

			return item;
		}

		public void OnReportStatusChanged(ReportControllerItemViewModel report, ReportStatus oldStatus, ReportStatus newStatus)
		{
			if (report == null)
			{
				return;
			}

			// Once an item is cancelled, later status changes for it are ignored.
			if (report.IsCancelled)
			{
				return;
			}

			report.UpdateReportStatus(oldStatus, newStatus);

			ClearReportsCommand.RaiseCanExecuteChanged();
		}

		public void OnReportResponseReceived(DateTime timestamp, ReportControllerItemViewModel report, ReportData data)
		{
			if (report == null)
			{
				return;
			}

			// Data arriving for a cancelled report is dropped, and FinishReport is not called.
			if (report.IsCancelled)
			{
				return;
			}

			report.FinishReport(data, timestamp);

			ClearReportsCommand.RaiseCanExecuteChanged();
		}

		private void OnReportRemoving(object sender, EventArgs e)
		{
			if (!(sender is ReportControllerItemViewModel report))
			{
				return;
			}

			RemoveReport(report);
		}

		private void OnReportDisplaying(object sender, EventArgs e)
		{
			if (!(sender is ReportControllerItemViewModel report))
			{
				return;
			}

			ShowReport(report);
		}

		private void ShowReport(ReportControllerItemViewModel report)
		{
			if (report == null)
			{
				return;
			}

			// Runs on the UI thread. A ReportViewModel result is shown as a floating docked view,
			// and any other result goes to the item's renderer.
			ThreadExtensions.BeginInvokeInUiThread(() =>
			{
				if (report.RenderedReport is ReportViewModel model)
				{
					// If the model is already docked, activating it is enough, and the event
					// handlers are not attached a second time.
					if (ViewController.Instance.Activate(model))
					{
						return;
					}

					ReportView view;
					lock (_views)
					{
						// Reuses a cached view for the report id, or creates and caches one when
						// it is missing or null.
						if (!_views.TryGetValue(model.ReportId, out view) || view == null)
						{
							view = new ReportView { Model = model };
							_views[model.ReportId] = view;
						}
					}

					// OnReportClosed removes these subscriptions again.
					model.InteractionRequested += OnInteractionRequested;
					model.Closed += OnReportClosed;
					
					ViewController.Instance.Dock(model, view, DockingPlace.Floating);
					return;
				}

				var renderer = report.Renderer;
				if (renderer == null)
				{
					return;
				}

				try
				{
					renderer.Show(report.RenderContext, report.RenderedReport);
				}
				catch (Exception)
				{
					// NOP
				}
			});
		}

		private void RemoveReport(ReportControllerItemViewModel report)
		{
			// Events are unhooked first, so the removed item can no longer call back into this
			// controller.
			report.ReportRemoving -= OnReportRemoving;
			report.ReportDisplaying -= OnReportDisplaying;
			report.ReportCanceling -= OnReportCanceling;

			Reports.Remove(report);

			if (report.RenderedReport is ReportViewModel reportView)
			{
				// Called directly to unsubscribe the model's events and let the interaction
				// handler run its closing logic before the view is closed.
				OnReportClosed(reportView, EventArgs.Empty);

				lock (_views)
				{
					if (_views.TryGetValue(reportView.ReportId, out var view) && view != null)
					{
						view.Close();

						_views.Remove(reportView.ReportId);
					}
				}

				// Undock runs even when no cached view existed.
				ViewController.Instance.Undock(reportView);
				return;
			}

			var createdReport = report.Renderer;
			if (createdReport is null)
			{
				return;
			}

			try
			{
				// Renderer errors while closing are ignored, so the removal still completes.
				createdReport.Close(report.RenderContext, report.RenderedReport);
			}
			catch (Exception)
			{
				// NOP
			}
		}

		private void OnReportClosed(object sender, EventArgs e)
		{
			if (!(sender is ReportViewModel report))
			{
				return;
			}

			// Unsubscribing lets this run both from the Closed event and directly from
			// RemoveReport. The interaction handler is notified on each call.
			report.InteractionRequested -= OnInteractionRequested;
			report.Closed -= OnReportClosed;

			var handler = GetInteractionHandler(report);
			if (handler != null)
			{
				try
				{
					// Exceptions from the handler's closing logic are ignored.
					handler.HandleReportClosing(CreateInteractionContext(report));
				}
				catch (Exception)
				{
					// NOP
				}
			}
		}

		private void OnReportCanceling(object sender, EventArgs e)
		{
			if (!(sender is ReportControllerItemViewModel report))
			{
				return;
			}

			// Cancelling has two steps. The first call marks the item cancelled and asks the
			// server to cancel it, and a second call on an already cancelled item removes it from
			// Reports.
			if (report.ReportId != null)
			{
				if (report.IsCancelled)
				{
					Reports.Remove(report);
				}
				else
				{
					report.IsCancelled = true;
					if (report.ReportRequest != null)
					{
						ReportsModel.Instance?.CancelReport2(report.ReportId.Value, report.ReportRequest.ReportTypeId);
					}
					else
					{
						ReportsModel.Instance?.CancelReport(report.ReportId.Value);
					}
				}
			}
			else
			{
				// Without a report id, nothing is cancelled; only the clear command's state is
				// refreshed.
				ClearReportsCommand.RaiseCanExecuteChanged();
			}
		}

		private static ReportInteractionContext CreateInteractionContext(ReportViewModel report)
		{
			return new ReportInteractionContext(report.ReportTypeId, report.ReportId, report.ReportRequest, report.Report);
		}

		private void OnInteractionRequested(object sender, InteractionEventArgs e)
		{
			// The report model is taken from the event args, not from the sender.
			var model = e?.Report;
			if (model == null)
			{
				return;
			}

			GetInteractionHandler(model)?.HandleInteraction(CreateInteractionContext(model), e.InteractionObject);
		}

		private IReportInteractionHandler GetInteractionHandler(ReportViewModel report)
		{
			if (report == null)
			{
				return null;
			}

			// The handler comes from the editor registered for the report type. When no editor is
			// registered, the result is null.
			var reportEditor = ReportViewController.Instance.GetEditor(report.ReportTypeId);
			return reportEditor?.GetInteractionHandler();
		}

		/// <summary>
		/// Setzt die Report-Vorlagen
		/// </summary>
		public void SetReports(ReportTypeViewModel[] reports, Guid[] visibleReportIds)
		{
			// Stored as given and read only when the next wizard is built.
			_reportTypes = reports;
			_visibleReportIds = visibleReportIds;
		}

		public string Title => Properties.Resources.ReportController_Title;

		public bool CanUserClose => true;
		public event EventHandler Closed;

		public void OnUserClosing(ref bool cancel)
		{
			// Only raises Closed; cancel is never set, so user closing is never blocked.
			Closed?.Invoke(this, EventArgs.Empty);
		}

		public void Invalidate()
		{
			// Forces both commands to re-evaluate their enablement, for example after an external
			// state change.
			BuildReportCommand.RaiseCanExecuteChanged();
			ClearReportsCommand.RaiseCanExecuteChanged();
		}
	}
}
