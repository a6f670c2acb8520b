/*
 * Drives the report-choice page of the report wizard, which has two modes. In selection mode it
 * shows the reports whose ids the wizard context lists as visible, and it keeps the chosen report
 * in that context. The page is valid only in this mode and only with a report chosen.
 * StartEditingModeCommand switches to editing mode, fetches the stored ReportTypeAppearanceSetting
 * and builds a ReportsListEditingView with every available report's visibility, order and data
 * source. FinishEditingModeCommand reads the edited items back, applies their data sources to the
 * report view models, rebuilds the visible list, saves the setting and drops the editing view.
 */
namespace Scout.Explorer.Modules.Reports.Controller.Wizard
{
    using Scout.Infrastructure.Client.Wizards;
    using Scout.Explorer.Modules.Reports.Properties;

    using System;
    using System.Linq;
    using System.Windows;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using Scout.Infrastructure.Client.Commands;
    using Scout.Infrastructure.Client.Settings;
    using Scout.Plugins.Core.Reports;
    using Scout.Explorer.Modules.Reports.CoreReports;
    using Scout.Explorer.Modules.Reports.ReportTypeAppearance;

    #region Public Properties

    public class ReportSelectionPageViewModel : WizardPageViewModelBase
    {
        #region Fields

        /// <summary>
        /// The context of the wizard.
        /// </summary>
        private readonly ReportWizardContext _context;
        /// <summary>
        /// Backs IsEditingMode; false means selection mode.
        /// </summary>
        private bool _isEditingMode;
        private ObservableCollection<ReportTypeViewModel> _visibleReports;

        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// Initializes a new instance of the ReportSelectionPageViewModel class.
        /// </summary>
        /// <param name="context">The wizard context.</param>
        public ReportSelectionPageViewModel(ReportWizardContext context)
        {
            this._context = context;
            // Goes through the setter, so IsSelectionMode, ModeTitle and IsValid are announced
            // from the start.
            this.IsEditingMode = false;
            // Without a context no visible list is built, and VisibleReports stays null.
            if (this._context != null)
            {
                this.UpdateVisibleReports(context.VisibleReportIds, context.AllAvailableReports);
            }
            this.InitCommands();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets a value indicating whether wizard is in editing mode or reports selection mode
        /// </summary>
        public bool IsEditingMode
        {
            get
            {
                return this._isEditingMode;
            }

            set
            {
                this._isEditingMode = value;
                // IsSelectionMode, ModeTitle and IsValid are all derived from this flag, so each
                // is announced here. IsValid is false whenever editing mode is on.
                this.RaisePropertyChanged("IsEditingMode");
                this.RaisePropertyChanged("IsSelectionMode");
                this.RaisePropertyChanged("ModeTitle");
                this.RaisePropertyChanged("IsValid");
            }
        }

        public bool IsSelectionMode
        {
            get
            {
                return !this._isEditingMode;
            }
        }

        public string ModeTitle
        {
            get
            {
                return this.IsEditingMode
                    ? Resources.ReportSelectionPageViewModel_Edit_report_list
                    : Resources.ReportsWizard_ReportSelectionText;
            }
        }

        private void InitCommands()
        {
            this.StartEditingModeCommand = new DelegateCommand(this.StartEditigMode);
            this.FinishEditingModeCommand = new DelegateCommand(this.FinishEditigMode);
        }

        public ObservableCollection<ReportTypeViewModel> VisibleReports
        {
            get
            {
                return this._visibleReports;
            }

            set
            {
                this._visibleReports = value;
                this.RaisePropertyChanged("VisibleReports");
            }
        }

        /// <summary>
        /// Rebuilds VisibleReports in the order of visibleReportIds, looking each id up among
        /// allReports. Ids with no matching report are skipped, and a duplicated id shows the
        /// report twice. The current selection survives only if its id is still visible; otherwise
        /// it becomes null. Example: ids [B, A] with reports A, B, C and C selected gives the list
        /// B, A with no selection. Either argument null leaves both the list and the selection
        /// untouched.
        /// </summary>
        private void UpdateVisibleReports(Guid[] visibleReportIds, ReportTypeViewModel[] allReports)
        {
            if (visibleReportIds == null || allReports == null)
            {
                return;
            }

            var reportsById = new Dictionary<Guid, ReportTypeViewModel>(allReports.Length);
            foreach (var rep in allReports)
            {
                if (rep != null)
                {
                    // This is an indexer assignment, so if two reports share an id the later one
                    // wins instead of throwing.
                    reportsById[rep.ReportTypeId] = rep;
                }
            }

            ReportTypeViewModel newSelectedReport = null;
            var newVisibleReports = new List<ReportTypeViewModel>(visibleReportIds.Length);
            foreach (var repId in visibleReportIds)
            {
                ReportTypeViewModel repTypeViewModel;
                if (reportsById.TryGetValue(repId, out repTypeViewModel)
                    && repTypeViewModel != null)
                {
                    newVisibleReports.Add(repTypeViewModel);

                    if (this.SelectedReport != null && this.SelectedReport.ReportTypeId == repId)
                    {
                        newSelectedReport = repTypeViewModel;
                    }
                }
            }

            // A new collection is assigned rather than the old one changed, so the setter's
            // PropertyChanged makes bindings take the new list.
            this.VisibleReports = new ObservableCollection<ReportTypeViewModel>(newVisibleReports);
            // Always assigned, which also re-announces IsValid after every rebuild.
            this.SelectedReport = newSelectedReport;
        }

        /// <summary>
        /// Gets or sets the selected report
        /// </summary>
        public ReportTypeViewModel SelectedReport
        {
            get
            {
                // The selection lives in the shared wizard context, not in this page.
                return this._context.SelectedReport;
            }

            set
            {
                this._context.SelectedReport = value;
                this.RaisePropertyChanged("SelectedReport");
                this.RaisePropertyChanged("IsValid");
            }
        }

        #endregion

        #region Public Methods and Operators

        public sealed override void OnInit()
        {
        }

        /// <summary>
        /// Gets a value indicating whether the page is valid.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public override bool IsValid
        {
            get
            {
                return base.IsValid && this.SelectedReport != null && this.IsSelectionMode;
            }

            protected set
            {
                base.IsValid = value;
            }
        }

        /// <summary>
        /// Applies page changes.
        /// </summary>
        /// <returns>true if all changes have been applied.</returns>
        public override bool ApplyPageChanges()
        {
            // Passes the selection to the context through SetSelectedReport, apart from the plain
            // property assignment made while choosing. The page always reports success.
            this._context.SetSelectedReport(this.SelectedReport);

            return true;
        }
        #endregion

        public DelegateCommand StartEditingModeCommand { get; private set; }

        private void StartEditigMode()
        {
            this.IsEditingMode = true;
            // OnSettingsReceived is passed as the callback that receives the stored appearance
            // setting and builds the editing view.
            SettingsController.Instance.GetSettings<ReportTypeAppearanceSetting>(this.OnSettingsReceived);
        }

        private void OnSettingsReceived(ReportTypeAppearanceSetting settings)
        {
            // A null context or report list means no editing view is built, although the page has
            // already entered editing mode.
            var context = this._context;
            if (context == null)
            {
                return;
            }

            var reports = context.AllAvailableReports;
            if (reports == null)
            {
                return;
            }

            var descriptors = new List<IReportDescriptor>();
            foreach (var repVm in reports)
            {

                // Reports without a descriptor are left out of the editing list.
                if (repVm != null && repVm.ReportDescriptor != null)
                {
                    descriptors.Add(repVm.ReportDescriptor);
                }
            }

            var editingVM = new ReportsListEditingViewModel(
                this.GetReportItemViewModelsForEditing(descriptors.ToArray(), settings),
                context.AvailableDataSourceTypes);

            var editingView = new ReportsListEditingView { ViewModel = editingVM };

            this.ReportListEditionView = editingView;
        }

        /// <summary>
        /// Merges every descriptor with its saved appearance. A report found in the settings keeps
        /// its saved visibility, order and data source. A report not found is made visible with
        /// data source Unknown and numbered after the highest saved order. Example: saved orders 3
        /// and 7 plus two unsaved reports give those two reports 8 and 9. The list is then sorted
        /// by order number.
        /// </summary>
        private List<ReportTypeAppearanceItemViewModel> GetReportItemViewModelsForEditing(IReportDescriptor[] allDescriptors, ReportTypeAppearanceSetting settings)
        {
            if (allDescriptors == null)
            {
                return null;
            }

            var maxOrderNumberInSettings = 0;
            var appearanceBySettingsItemId = new Dictionary<Guid, ReportTypeAppearanceItem>();
            if (settings != null && settings.ReportTypeAppearances != null)
            {
                foreach (var appearance in settings.ReportTypeAppearances)
                {
                    if (appearance != null)
                    {
                        // A later entry with the same report id replaces an earlier one.
                        appearanceBySettingsItemId[appearance.ReportTypeId] = appearance;
                        if (appearance.OrderNumber > maxOrderNumberInSettings)
                        {
                            maxOrderNumberInSettings = appearance.OrderNumber;
                        }
                    }
                }
            }


            var reportItems = new List<ReportTypeAppearanceItemViewModel>();
            var orderNumber = maxOrderNumberInSettings;
            foreach (var descriptor in allDescriptors)
            {
                if (descriptor != null)
                {
                    var reportDescription = descriptor.GetReportDescription();
                    if (reportDescription != null)
                    {
                        ReportTypeAppearanceItem itemSettigns;
                        if (appearanceBySettingsItemId.TryGetValue(reportDescription.ReportTypeId, out itemSettigns)
                            && itemSettigns != null)
                        {
                            // A new item is built, so the editing view gets objects that are
                            // separate from those held by the settings.
                            itemSettigns = new ReportTypeAppearanceItem(
                                    reportDescription.ReportTypeId,
                                    itemSettigns.IsVisible,
                                    itemSettigns.OrderNumber,
                                    itemSettigns.ReportDataSourceType);
                        }
                        else
                        {
                            // Incremented before use, so the first new report gets the saved
                            // maximum plus one, or 1 when nothing is saved.
                            orderNumber++;
                            itemSettigns = new ReportTypeAppearanceItem(
                                reportDescription.ReportTypeId,
                                true,
                                orderNumber,
                                ReportDataSourceType.Unknown);
                        }

                        var reportItem = new ReportTypeAppearanceItemViewModel(
                            itemSettigns.ReportTypeId,
                            reportDescription.Title,
                            itemSettigns.IsVisible,
                            itemSettigns.OrderNumber,
                            descriptor.GetAvailableSourceTypes(),
                            itemSettigns.ReportDataSourceType);

                        reportItems.Add(reportItem);
                    }
                }
            }

            // List.Sort is not stable, so reports with equal order numbers may come out in any
            // relative order.
            reportItems.Sort((x, y) => Comparer<int>.Default.Compare(x.OrderNumber, y.OrderNumber));

            return reportItems;
        }

        public DelegateCommand FinishEditingModeCommand { get; private set; }

        private void FinishEditigMode()
        {
            // Leaving editing mode comes first, so IsValid and ModeTitle update even when no
            // editing view exists.
            this.IsEditingMode = false;

            var currentEditingView = this.ReportListEditionView as ReportsListEditingView;
            if (currentEditingView != null && currentEditingView.ViewModel != null)
            {
                var appearenceItems = currentEditingView.ViewModel.GetCurrentAppearanceItems();
                // Only items marked visible become ids, in the order the editing view returns
                // them. That order becomes the new order of VisibleReports.
                var visibleReportIds = this.GetVisibleReportIds(appearenceItems);
                var allReports = this._context.AllAvailableReports;
                var reportsByReportId = new Dictionary<Guid, ReportTypeViewModel>(allReports.Length);
                foreach (var rep in allReports)
                {
                    if (rep != null)
                    {
                        reportsByReportId[rep.ReportTypeId] = rep;
                    }
                }

                // Copies each edited data source onto the matching report view model; items with
                // unknown ids are ignored.
                foreach (var item in appearenceItems)
                {
                    ReportTypeViewModel repVm;
                    if (item != null
                        && reportsByReportId.TryGetValue(item.ReportTypeId, out repVm)
                        && repVm != null)
                    {
                        repVm.CurrentDataSource = item.ReportDataSourceType;
                    }
                }

                // Reuses the list rebuild, so the selection is cleared if its report was just
                // hidden.
                this.UpdateVisibleReports(visibleReportIds, this._context.AllAvailableReports);
                var newSettings = new ReportTypeAppearanceSetting() { ReportTypeAppearances = appearenceItems };
                // The whole edited list, hidden items included, replaces the stored appearance
                // setting.
                SettingsController.Instance.SaveSetting(newSettings, null);
            }

            // Cleared in every case, so bindings drop the editing view.
            this.ReportListEditionView = null;
        }


        /// <summary>
        /// Returns null for null input, which UpdateVisibleReports treats as leaving the list
        /// unchanged.
        /// </summary>
        private Guid[] GetVisibleReportIds(ReportTypeAppearanceItem[] appearanceItems)
        {
            if (appearanceItems == null)
            {
                return null;
            }

            var ids = new List<Guid>(appearanceItems.Length);
            foreach (var appearance in appearanceItems)
            {
                if (appearance != null && appearance.IsVisible)
                {
                    ids.Add(appearance.ReportTypeId);
                }
            }

            return ids.ToArray();
        }

        /// <summary>
        /// Holds a value only after OnSettingsReceived has built an editing view and before
        /// FinishEditigMode reads that view's items back.
        /// </summary>
        private FrameworkElement _reportListEditionView;
        /// <summary>
        /// Gets or sets the FrameworkElement user control to select report visibility and order.
        /// </summary>
        public FrameworkElement ReportListEditionView
        {
            get
            {
                return this._reportListEditionView;
            }

            private set
            {
                this._reportListEditionView = value;
                this.RaisePropertyChanged("ReportListEditionView");
            }
        }
    }
    #endregion
}
