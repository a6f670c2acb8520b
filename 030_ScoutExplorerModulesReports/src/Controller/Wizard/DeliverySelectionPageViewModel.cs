/*
 * View model for the report wizard's delivery page, which chooses between studio and email
 * delivery, collects email addresses and picks one output format. Each choice is written straight
 * into the shared ReportWizardContext; addresses and the pending input text are loaded from that
 * context when the page is built and on its first OnInit, and ApplyPageChanges copies them back.
 * It also estimates the build time in minutes from the selected report, target and date range.
 * NeedShowPage uses that estimate to decide whether the page appears at all.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Explorer.Modules.Reports.Properties;
using Scout.Explorer.Modules.Reports.ReportScheduler.Wizard.Items;
using Scout.Explorer.Modules.Reports.Targets;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Reports.Metadata;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Rendering;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Explorer.Modules.Reports.Controller.Wizard
{
    public sealed class DeliverySelectionPageViewModel : WizardPageViewModelBase
    {
        private readonly ReportWizardContext _context;

        /// <summary>
        /// Milliseconds of work per unit at a multiplier of 1; CountExpectedBuildTime scales it by
        /// the data-source multiplier and the number of work units.
        /// </summary>
        private readonly int _reportDefaultWorkloadPerformanceMs;
        /// <summary>
        /// Limit compared with the estimate in minutes; null means NeedShowPage always returns
        /// true.
        /// </summary>
        private readonly int? _maxNormalReportWorkloadMinutes; 

        private bool _isStudioSelected;
        private string _newEmail;
        private ObservableCollection<EmailItemViewModel> _emails;

        private readonly DelegateCommand _addEmailCommand;
        private readonly DelegateCommand<object> _deleteEmailCommand;

        /// <summary>
        /// Makes OnInit load emails from the context only on its first call, so later visits keep
        /// the list being edited.
        /// </summary>
        private bool _isInitialized;

        public DeliverySelectionPageViewModel(ReportWizardContext context, int reportDefaultWorkloadPerformanceMs, int? maxNormalReportWorkloadMinutes)
        {
            _context = context;

            _reportDefaultWorkloadPerformanceMs = reportDefaultWorkloadPerformanceMs;
            _maxNormalReportWorkloadMinutes = maxNormalReportWorkloadMinutes;

            // Runs before the commands exist; the format setters only touch the context and raise
            // notifications, not the commands.
            InitOutputFormat(context.OutputFormat);

            _addEmailCommand = new DelegateCommand(AddEmail, CanAddEmail); 
            _deleteEmailCommand = new DelegateCommand<object>(Delete); 

            // Delivery starts as studio, which also writes UseEmailDelivery = false into the
            // context.
            IsStudioSelected = true;
            Emails = new ObservableCollection<EmailItemViewModel>();

            if (context.EMails != null)
            {
                SetEmails(context.EMails);
                NewEmail = context.NewEmail ?? string.Empty;
            }
        }

        #region Delivery event
        public bool IsStudioSelected
        {
            get { return _isStudioSelected; }
            // Writes the context on every set, even when the value is unchanged, and re-raises
            // IsValid because email delivery adds its own checks.
            set
            {
                _isStudioSelected = value;
                _context.UseEmailDelivery = !value;

                RaisePropertyChanged(() => IsStudioSelected);
                RaisePropertyChanged(() => IsValid);
            }
        }

        public string NewEmail
        {
            get { return _newEmail; }

            // Input is trimmed before comparison, so "a@x " and "a@x" count as the same value;
            // null stays null and is stored as null.
            set
            {
                string newValue = value;
                newValue = newValue?.Trim();

                if (_newEmail == newValue)
                {
                    return;
                }

                _newEmail = newValue;
                RaisePropertyChanged(() => NewEmail);

                // Resets button state.
                InvalidateCommands();
            }
        }

        public ObservableCollection<EmailItemViewModel> Emails
        {
            get { return _emails; }
            private set { _emails = value; }
        }

        /// <summary>
        /// A null array leaves the current list untouched; otherwise the collection is replaced, so
        /// bindings need the Emails notification.
        /// </summary>
        private void SetEmails(string[] emails)
        {
            if (emails == null)
            {
                return;
            }

            var items = new System.Collections.Generic.List<EmailItemViewModel>(emails.Length);

            foreach (var email in emails)
            {
                items.Add(new EmailItemViewModel(email));
            }

            Emails = new ObservableCollection<EmailItemViewModel>(items);

            RaisePropertyChanged(() => Emails);
            RaisePropertyChanged(() => IsValid);
        }

        public string[] GetEmails()
        {
            return Emails.Select(e => e.Email).ToArray();
        }

        public DelegateCommand AddEmailCommand
        {
            get { return _addEmailCommand; }
        }

        public DelegateCommand<object> DeleteEmailCommand
        {
            get { return _deleteEmailCommand; }
        }

        /// <summary>
        /// Does not check for duplicates itself; that rule lives in CanAddEmail, which gates the
        /// command.
        /// </summary>
        private void AddEmail()
        {
            if (NewEmail == null)
            {
                return;
            }

            Emails.Add(new EmailItemViewModel(NewEmail));
            // Clearing the input goes through the setter, which re-queries CanAddEmail and
            // disables the add button.
            NewEmail = string.Empty;

            RaisePropertyChanged(() => IsValid);
        }

        private bool CanAddEmail()
        {
            // Comparison is ordinal and case-sensitive, so "a@x" and "A@x" can both be added.
            return !string.IsNullOrWhiteSpace(NewEmail) && Emails.All(email => email.Email != NewEmail);
        }

        /// <summary>
        /// The command parameter may be anything; only an EmailItemViewModel already in the list is
        /// removed.
        /// </summary>
        private void Delete(object email)
        {
            var currentEmail = email as EmailItemViewModel;

            if (currentEmail == null)
            {
                return;
            }

            Emails.Remove(currentEmail);
            // Removing an address can make a pending duplicate addable again, so the commands are
            // re-queried.
            InvalidateCommands();

            RaisePropertyChanged(() => IsValid);
        }

        public string ExpectedBuildTime
        {
            // Recomputed on each read; when no estimate can be made the resource for an unknown
            // time is shown.
            get
            {
                var timeText = GetExpectedTimeText(
                    _reportDefaultWorkloadPerformanceMs,
                    _context) ?? Resources.ReportWizard_DeliveryPage_EstimatedTime_Unknown;

                return timeText ?? string.Empty;
            }
        }

        public override void OnNavigated()
        {
            base.OnNavigated();
            // Choices made on other pages change the estimate, so the binding is refreshed on each
            // arrival.
            RaisePropertyChanged(() => ExpectedBuildTime);
        }

        public override void OnInit()
        {
            base.OnInit();

            if (!_isInitialized)
            {
                SetEmails(_context.EMails);
                NewEmail = _context.NewEmail ?? string.Empty;
            }
            _isInitialized = true;

            // Refreshes every binding, since the context may have changed while another page was
            // shown.
            base.RaiseAllPropertiesChanged();
        }
        #endregion

        #region Output format
        /// <summary>
        /// Every flag is cleared first; clearing does not touch the context. One flag is then set,
        /// which writes its format into the context, and any other value, None included, falls back
        /// to PDF, so after construction the context always holds one of the four formats.
        /// </summary>
        private void InitOutputFormat(ReportRenderFormat reportFormat)
        {
            IsPdfOutputFormat = false;
            IsCsvOutputFormat = false;
            IsExcelOutputFormat = false;
            IsJsonOutputFormat = false;

            switch (reportFormat)
            {
                case ReportRenderFormat.Pdf:
                    IsPdfOutputFormat = true;
                    return;

                case ReportRenderFormat.Csv:
                    IsCsvOutputFormat = true;
                    return;

                case ReportRenderFormat.Xlsx:
                    IsExcelOutputFormat = true;
                    return;

                case ReportRenderFormat.Json:
                    IsJsonOutputFormat = true;
                    return;
            }

            IsPdfOutputFormat = true;
        }

        private bool _isPdfOutputFormat;

        public bool IsPdfOutputFormat
        {
            get { return _isPdfOutputFormat; }
            set
            {
                // Only setting true writes the context; setting false leaves the last chosen
                // format there.
                if (value)
                {
                    _context.OutputFormat = ReportRenderFormat.Pdf;
                }

                if (_isPdfOutputFormat != value)
                {
                    _isPdfOutputFormat = value;

                    RaisePropertyChanged(() => IsPdfOutputFormat);
                    RaiseIsValidChanged();
                }
            }
        }

        private bool _isCsvOutputFormat;

        public bool IsCsvOutputFormat
        {
            get { return _isCsvOutputFormat; }
            set
            {
                if (value)
                {
                    _context.OutputFormat = ReportRenderFormat.Csv;
                }

                if (_isCsvOutputFormat != value)
                {
                    _isCsvOutputFormat = value;

                    RaisePropertyChanged(() => IsCsvOutputFormat);
                    RaiseIsValidChanged();
                }
            }
        }

        private bool _isExcelOutputFormat;

        public bool IsExcelOutputFormat
        {
            get { return _isExcelOutputFormat; }
            set
            {
                if (value)
                {
                    _context.OutputFormat = ReportRenderFormat.Xlsx;
                }

                if (_isExcelOutputFormat != value)
                {
                    _isExcelOutputFormat = value;

                    RaisePropertyChanged(() => IsExcelOutputFormat);
                    RaiseIsValidChanged();
                }
            }
        }

        private bool _isJsonOutputFormat;

        public bool IsJsonOutputFormat
        {
            get { return _isJsonOutputFormat; }
            set
            {
                if (value)
                {
                    _context.OutputFormat = ReportRenderFormat.Json;
                }

                if (_isJsonOutputFormat != value)
                {
                    _isJsonOutputFormat = value;

                    RaisePropertyChanged(() => IsJsonOutputFormat);
                    RaiseIsValidChanged();
                }
            }
        }

        private bool IsAnyOutputFormatSelected()
        {
            return _context.OutputFormat != ReportRenderFormat.None;
        }
        #endregion

        #region Base
        /// <summary>
        /// Email delivery needs a chosen format and at least one address; studio delivery only
        /// checks the base rules.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (!IsStudioSelected && (!IsAnyOutputFormatSelected() || Emails.Count == 0))
                {
                    return false;
                }

                return base.IsValid;
            }
        }

        /// <summary>
        /// The pending text is saved too, so returning to the page restores a half-typed address;
        /// the page never blocks leaving.
        /// </summary>
        public override bool ApplyPageChanges()
        {
            _context.EMails = GetEmails();
            _context.NewEmail = NewEmail;
            return true;
        }
        #endregion

        public bool NeedShowPage()
        {
            // With no limit configured the page is always shown.
            if (_maxNormalReportWorkloadMinutes == null)
            {
                return true;
            }

            var countedTime = CountExpectedBuildTime(_reportDefaultWorkloadPerformanceMs, _context);
            var maxWork = (double?)_maxNormalReportWorkloadMinutes;

            // A lifted comparison with a null side is false, so a missing estimate hides the page;
            // a limit of 10 and an estimate of 12.5 gives true.
            return countedTime > maxWork && countedTime.HasValue && maxWork.HasValue;
        }

        private static string GetExpectedTimeText(int defaultReportWorkloadPerformanceMs, ReportWizardContext context)
        {
            // The estimate is in minutes.
            var countedTime = CountExpectedBuildTime(defaultReportWorkloadPerformanceMs, context);

            if (countedTime == null)
            {
                return null;
            }

            // Thresholds are in minutes; a null estimate returns null so the caller shows the
            // "unknown" text.
            if (countedTime < 1)
            {
                return Resources.ReportWizard_DeliveryPage_EstimatedTime_LessAMinute;
            }
            else if (countedTime < 2)
            {
                return Resources.ReportWizard_DeliveryPage_EstimatedTime_OneToTwoMinutes;
            }
            else if (countedTime < 5)
            {
                return Resources.ReportWizard_DeliveryPage_EstimatedTime_TwoToFiveMinutes;
            }
            else if (countedTime < 10)
            {
                return Resources.ReportWizard_DeliveryPage_EstimatedTime_FiveToTenMinutes;
            }
            else if (countedTime < 20)
            {
                return Resources.ReportWizard_DeliveryPage_EstimatedTime_TenToTwentyMinutes;
            }
            else if (countedTime < 30)
            {
                return Resources.ReportWizard_DeliveryPage_EstimatedTime_TwentyToThirtyMinutes;
            }
            else if (countedTime < 60)
            {
                return Resources.ThirtyToSixtyMinutes;
            }
            else if (countedTime < 120)
            {
                return Resources.ReportWizard_DeliveryPage_EstimatedTime_OneToTwoHours;
            }

            return Resources.ReportWizard_DeliveryPage_EstimatedTime_MoreThanTwoHours;
        }

        /// <summary>
        /// Returns null when there is no report, no target type, an unsupported target or no
        /// selection; otherwise the result is in minutes.
        /// </summary>
        private static double? CountExpectedBuildTime(int defaultReportWorkloadPerformanceMs, ReportWizardContext context)
        {
            var reportType = context.SelectedReport?.ReportTypeId;

            if (reportType == null)
            {
                return default;
            }

            // Parameters may be null, and then both multipliers read as null and the fallback
            // below applies.
            var reportParameters = ReportViewController.Instance.GetMetadataProvider(reportType.Value)?.GetReportParameters(null);

            var reportDataSourceType = context.SelectedReport.CurrentDataSource;
            var reportDataPerformanceMultiplier = reportDataSourceType == ReportDataSourceType.ComputedData
                ? reportParameters?.ComputedDataPerformanceMultiplier
                : reportParameters?.RawDataPerformanceMultiplier;

            // A missing or non-positive multiplier is replaced with 1.0 for raw data and 0.2 for
            // computed data.
            if (reportDataPerformanceMultiplier == null || reportDataPerformanceMultiplier <= 0)
            {
                reportDataPerformanceMultiplier = 1.0;

                if (reportDataSourceType == ReportDataSourceType.ComputedData)
                {
                    reportDataPerformanceMultiplier = 0.2;
                }
            }

            // Milliseconds per work unit, e.g. 0.2 × 500 = 100.
            var countedTime = (reportDataPerformanceMultiplier.Value * defaultReportWorkloadPerformanceMs);

            var targetViewModel = context.SelectedReportTargetType;
            var reportTargetType = targetViewModel?.TargetInfo.ReportTargetType;

            if (reportTargetType == null)
            {
                return default;
            }

            double? workUnits = default;
            double dateRangeDays;
            double? reportRowsCount;

            // Work units are selected rows times days in the range, with fractional days kept; 10
            // units over 3 days gives 30. TrafficConsumption and any other type leave the value
            // null, so no estimate is made.
            switch (reportTargetType)
            {
                case ReportTargetType.IdentifierPerformance:
                    // A null selection array makes the product null, which ends in a null
                    // estimate.
                    reportRowsCount = context.SelectedUnits?.Length;
                    workUnits = reportRowsCount;
                    dateRangeDays = (context.EndDateTime - context.BeginDateTime).TotalDays;
                    workUnits *= dateRangeDays;
                    break;

                case ReportTargetType.DriverPerformance:
                    reportRowsCount = context.SelectedDrivers?.Length;
                    workUnits = reportRowsCount;
                    dateRangeDays = (context.EndDateTime - context.BeginDateTime).TotalDays;
                    workUnits *= dateRangeDays;
                    break;
                case ReportTargetType.TrafficConsumption:
                    break;
            }

            if (workUnits == null)
            {
                return default;
            }

            // Divides by 60000 to turn milliseconds into minutes: 100 ms × 30 units = 3000 ms,
            // which is 0.05 minutes and falls in the lowest time band.
            return countedTime * workUnits.Value / (1000 * 60);
        }

        /// <summary>
        /// Both commands are re-queried so buttons bound to them refresh their enabled state.
        /// </summary>
        private void InvalidateCommands()
        {
            AddEmailCommand.RaiseCanExecuteChanged();
            DeleteEmailCommand.RaiseCanExecuteChanged();
        }

        #region Validation
        /// <summary>
        /// Per-property validation for bindings; only NewEmail is checked, and an empty string
        /// means no error.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                if (columnName == nameof(NewEmail))
                {
                    // Blank input is reported as an error too, including the empty text shown
                    // after an address is added.
                    if (string.IsNullOrWhiteSpace(NewEmail))
                    {
                        return Resources.EmailsViewModel_ValidationEmailIncorrect;
                    }

                    // Uses the same ordinal comparison as CanAddEmail, so the message and the
                    // disabled button agree.
                    if (Emails.Any(e => e.Email == NewEmail))
                    {
                        return Resources.EmailsViewModel_ValidationEmailIsBusy;
                    }
                }

                return string.Empty;
            }
        }
        #endregion
    }
}
