/*
 * Collects the parameters for a report template request: a date range, the units picked in a
 * checkable tree, a template and a scope access assignment. The constructor builds the template
 * list, the OK and Cancel commands and the dialog header and footer, then Prepare fills the tree.
 * A handler on ResultsItems keeps the selected unit ids in step with that collection. The OK
 * command is enabled only while the dates are ordered, at least one unit is selected and the
 * unit-days limit holds. Completed reports true or false, and BuildRequest turns the current state
 * into a ReportTemplateRequest.
 */
namespace ReportTemplateRequests
{
    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Client.Commands;
    using Scout.Infrastructure.Client.Controls.CheckableTree;
    using Scout.Infrastructure.Client.Dialog;
    using Scout.Plugins.Core.Client.Manager.Licensing;
    using Scout.Plugins.Core.Client.Manager.Properties;
    using Scout.Plugins.Core.Client.Manager.Scopes.Rights;
    using Scout.Plugins.Core.Reports.CustomReports.Template;
    using Scout.Plugins.Core.Scopes;
    using Scout.Plugins.Core.Units;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;

    internal class ReportTemplateRequestViewModel : ViewModelBase, IDialog
    {
        /// <summary>
        /// Every unit offered in the tree, kept in the order received; Prepare sorts its own copy
        /// by name.
        /// </summary>
        private readonly ICollection<UnitScopesPreviewDto> _unitsPreviewDtos;

        private DateTime _begin;

        private DateTime _end;

        private BindingViewModel _bindingViewModel;

        /// <summary>
        /// Ids of the units currently in ResultsItems, changed only by
        /// PreviewsItemsCollectionChanged; its Count drives both validity and the day limit.
        /// </summary>
        private readonly List<int> _selectedUnitsIdList;

        /// <summary>
        /// Lookup from UnitId to its DTO, used by BuildRequest; ToDictionary throws if two DTOs
        /// share a UnitId.
        /// </summary>
        private readonly Dictionary<int, UnitScopesPreviewDto> _unitsPreviewDtoByIdDict;

        private ScopeAccessRightAssignmentViewModel _accessViewModel;

        private DelegateCommand _cancelCommand;

        private DelegateCommand _okCommand;

        /// <summary>
        /// Public field behind ReportTemplateModels; assigning it directly raises no
        /// PropertyChanged.
        /// </summary>
        public ICollection<ReportTemplateModel> TemplateModels;

        private ReportTemplateModel _selectedReportTemplateModel;

        #region Implementation of IDialog

        public event EventHandler<DialogResultEventArgs> Completed;

        public DialogHeaderSettings HeaderSettings { get; }

        public DialogFooterSettings FooterSettings { get; }

        #endregion Implementation of IDialog

        #region Overrides of ViewModelBase

        public override bool IsValid
        {
            get
            {
                string message;
                // The message is discarded here; && stops at the first failing check, so the day
                // limit is computed only when the dates and selection already pass.
                return this.ValidateProperty(nameof(Begin), out message) &&
                    this.ValidateProperty(nameof(End), out message) &&
                    this._selectedUnitsIdList.Count > 0 &&
                    this.IsWithinDayLimit();
            }
        }

        #endregion Overrides of ViewModelBase

        public DateTime Begin
        {
            get => this._begin;
            set
            {
                if (this._begin == value)
                {
                    return;
                }

                this._begin = value;
                this.RaisePropertyChanged(nameof(Begin));
            }
        }

        public DateTime End
        {
            get => this._end;
            set
            {
                if (this._end == value)
                {
                    return;
                }

                this._end = value;
                this.RaisePropertyChanged(nameof(End));
            }
        }

        public BindingViewModel BindingViewModel
        {
            get => this._bindingViewModel;
            set
            {
                if (ReferenceEquals(this._bindingViewModel, value))
                {
                    return;
                }

                this._bindingViewModel = value;
                this.RaisePropertyChanged(nameof(BindingViewModel));
            }
        }

        public DelegateCommand GetCancelCommand()
        {
            return this._cancelCommand;
        }

        public void SetCancelCommand(DelegateCommand command)
        {
            this._cancelCommand = command;
        }

        public DelegateCommand GetOkCommand()
        {
            return this._okCommand;
        }

        public void SetOkCommand(DelegateCommand command)
        {
            this._okCommand = command;
        }

        public ICollection<ReportTemplateModel> ReportTemplateModels
        {
            get => this.TemplateModels;
            set
            {
                this.TemplateModels = value;
                this.RaisePropertyChanged(nameof(ReportTemplateModels));
            }
        }

        public ReportTemplateModel SelectedReportTemplateModel
        {
            get => this._selectedReportTemplateModel;
            set
            {
                this._selectedReportTemplateModel = value;
                this.RaisePropertyChanged(nameof(SelectedReportTemplateModel));
            }
        }

        /// <summary>
        /// Height of the first row: 40 when oil-changing templates are to be shown, otherwise 0 so
        /// the row collapses.
        /// </summary>
        private GridLength _firstRowtHeight;
        public GridLength FirstRowtHeight
        {
            get => this._firstRowtHeight;
            set
            {
                if(this._firstRowtHeight == value)
                {
                    return;
                }

                this._firstRowtHeight = value;
                RaisePropertyChanged(nameof(FirstRowtHeight));
            }
        }

        public ScopeAccessRightAssignmentViewModel AccessViewModel
        {
            get => this._accessViewModel;
            private set
            {
                this._accessViewModel = value;
                this.RaisePropertyChanged(nameof(AccessViewModel));
            }
        }

        /// <summary>
        /// Cap on selected units multiplied by days in the range.
        /// </summary>
        private readonly int _maxCarDayCount;

        /// <summary>
        /// Throws ArgumentNullException when unitsPreviewDtos is null; scopesLoader may be null.
        /// </summary>
        public ReportTemplateRequestViewModel(ICollection<UnitScopesPreviewDto> unitsPreviewDtos, bool showOilChangingReportTemlates, Func<ScopeDto[]> scopesLoader, int[] unitTypes, int[] unitKinds)
        {
            this._selectedUnitsIdList = new List<int>();
            this._maxCarDayCount = 300;
            if (unitsPreviewDtos == null)
            {
                throw new ArgumentNullException(nameof(unitsPreviewDtos));
            }

            this._unitsPreviewDtos = unitsPreviewDtos;

            this._unitsPreviewDtoByIdDict = this._unitsPreviewDtos.ToDictionary(x => x.UnitId, x => x);

            // The commands must exist before the footer buttons below are created from them.
            this.SetOkCommand(new DelegateCommand(this.ExecuteOkCommand, this.CanExecuteOkCommand));
            this.SetCancelCommand(new DelegateCommand(this.ExecuteCancelCommand));
            this.FirstRowtHeight = showOilChangingReportTemlates ? new GridLength(40) : new GridLength(0);
            // A null loader, or a loader returning null, gives the access view model an empty
            // scope array.
            this.AccessViewModel = new ScopeAccessRightAssignmentViewModel(scopesLoader?.Invoke() ?? new ScopeDto[] { }, unitTypes, unitKinds, forceAddDefaultScopes: true);

            this.TemplateModels = new List<ReportTemplateModel>();

            var movementsModel = new ReportTemplateModel() { Title = Resources.ReportTemplateRequest_MovementsAndParkings };
            movementsModel.SetResourceName("MovementsAndParkingsReport_stimulsoft");
            this.TemplateModels.Add(movementsModel);

            var emptyModel = new ReportTemplateModel() { Title = Resources.ReportTemplateRequest_Empty };
            emptyModel.SetResourceName("Empty_stimulsoft");
            this.TemplateModels.Add(emptyModel);

            // The movements and parkings template is selected by default.
            this.SelectedReportTemplateModel = this.TemplateModels.First();

            this.HeaderSettings = new DialogHeaderSettings(Resources.ReportTemplatesViewModel_Parameters);
            this.FooterSettings = new DialogFooterSettings(new[] { DialogButton.CreateOkButton(this.GetOkCommand()), DialogButton.CreateCancelButton(this.GetCancelCommand()) });

            // Prepare creates BindingViewModel, so it has to run before ResultsItems is subscribed
            // to below. PropertyChanged is hooked after it, so the initial Begin and End
            // assignments do not reach OnPropertyChanged.
            this.Prepare();
            this.PropertyChanged += this.OnPropertyChanged;
            this.BindingViewModel.ResultsItems.CollectionChanged += this.PreviewsItemsCollectionChanged;
        }

        /// <summary>
        /// Ids with no matching DTO are skipped. Units are sorted by id, so selecting ids 7 then 3
        /// yields units 3 and 7. Throws if no template is selected.
        /// </summary>
        public ReportTemplateRequest BuildRequest()
        {
            var selectedUnits = new List<UnitScopesPreviewDto>();

            foreach (var unitId in this._selectedUnitsIdList)
            {
                UnitScopesPreviewDto unitPreviewDto;
                if (this._unitsPreviewDtoByIdDict.TryGetValue(unitId, out unitPreviewDto))
                {
                    selectedUnits.Add(unitPreviewDto);
                }
            }

            return new ReportTemplateRequest
            {
                Begin = this.Begin,
                End = this.End,
                Units = selectedUnits.OrderBy(x => x.UnitId).Select(x => new ReportTemplateUnit { Id = x.UnitId, UnitName = x.UnitName, StateNumber = x.StateNumber }).ToList(),
                ResourceNameTemplate = this.SelectedReportTemplateModel.GetResourceName(),
                ScopesAssignment = this.GetScopesAssignment()
            };
        }

        /// <summary>
        /// Returns null when there is no access view model. Otherwise, when that model gives no
        /// assignment, it falls back to an assignment for object 0 with two empty id arrays.
        /// </summary>
        private ObjectScopesAssignment GetScopesAssignment()
        {
            if (this._accessViewModel == null)
            {
                return null;
            }

            return this._accessViewModel.GetScopesAssignment(0) ?? new ObjectScopesAssignment(0, new int[] { }, new int[] { });
        }

        /// <summary>
        /// Fractional days count. With 10 units over 31 days, 10 × 31 = 310 exceeds 300 and fails.
        /// Zero units always pass. If Begin is after End the product is negative and passes here,
        /// so the date check must reject that case.
        /// </summary>
        public bool IsWithinDayLimit()
        {
            return this._selectedUnitsIdList.Count * (this.End - this.Begin).TotalDays <= this._maxCarDayCount;
        }

        /// <summary>
        /// Error text per property for the view: the date-order message takes precedence. The
        /// day-limit message is returned for any property name, including ones ValidateProperty
        /// ignores.
        /// </summary>
        public override string this[string propertyName]
        {
            get
            {
                string message;
                if (!this.ValidateProperty(propertyName, out message))
                {
                    return message;
                }
                if (!this.IsWithinDayLimit())
                {
                    return $"{Resources.ReportTemplateRequest_MaxLimitCarDaysText} {this._maxCarDayCount}";
                }
                return null;
            }
        }

        /// <summary>
        /// The default range runs from midnight yesterday to midnight today. Every tree item ends
        /// unchecked and ResultsItems starts empty, so no unit is selected and OK starts disabled.
        /// </summary>
        private void Prepare()
        {
            this.Begin = DateTime.Today.AddDays(-1);
            this.End = DateTime.Today;

            var items = new List<CheckableTreeItem>();

            foreach (var unit in this._unitsPreviewDtos.OrderBy(x => x.UnitName).Select(x => new CheckableTreeItem(x.UnitName, x, true)))
            {
                unit.IsChecked = true;
                unit.IsChecked = false;
                items.Add(unit);
            }

            this.BindingViewModel = new BindingViewModel
            {
                AllItems = new ObservableCollection<CheckableTreeItem>(items),
                ResultsItems = new ObservableCollection<CheckableTreeItem>()
            };
        }

        /// <summary>
        /// Begin and End feed IsValid, so a change to either re-queries the OK command's
        /// CanExecute.
        /// </summary>
        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(Begin) || args.PropertyName == nameof(End))
            {
                RaiseOkCommandCanExecute();
            }
        }

        /// <summary>
        /// Added tree items append their unit id and removed ones drop one occurrence of it. Items
        /// whose Data is not a UnitScopesPreviewDto are ignored.
        /// </summary>
        private void PreviewsItemsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var unitTreeItem in e.NewItems.OfType<CheckableTreeItem>())
                {
                    var unit = unitTreeItem.Data as UnitScopesPreviewDto;
                    if (unit != null)
                    {
                        this._selectedUnitsIdList.Add(unit.UnitId);
                    }
                }
            }
            if (e.OldItems != null)
            {
                foreach (var unitTreeItem in e.OldItems.OfType<CheckableTreeItem>())
                {
                    var unit = unitTreeItem.Data as UnitScopesPreviewDto;
                    if (unit != null)
                    {
                        this._selectedUnitsIdList.Remove(unit.UnitId);
                    }
                }
            }

            // Raising Begin makes bound views re-read the indexer, so the unit-days message
            // follows the selection. It also passes through OnPropertyChanged, which refreshes OK
            // once more.
            this.RaisePropertyChanged(nameof(Begin));
            this.RaiseOkCommandCanExecute();
        }

        private void RaiseOkCommandCanExecute()
        {
            // The null check covers calls made before SetOkCommand.
            this.GetOkCommand()?.RaiseCanExecuteChanged();
        }

        private void ExecuteOkCommand()
        {
            // True tells the dialog host the parameters were accepted.
            this.Completed?.Invoke(this, new DialogResultEventArgs(true));
        }

        private bool CanExecuteOkCommand()
        {
            return this.IsValid;
        }

        private void ExecuteCancelCommand()
        {
            // False reports cancellation; no state is reset.
            this.Completed?.Invoke(this, new DialogResultEventArgs(false));
        }

        /// <summary>
        /// Only Begin and End are checked, and any other name is valid. Equal dates pass because
        /// only Begin later than End fails.
        /// </summary>
        private bool ValidateProperty(string propertyName, out string message)
        {
            message = null;
            if (propertyName == nameof(Begin) || propertyName == nameof(End))
            {
                if (this.Begin > this.End)
                {
                    message = Resources.Validation_InvalidDates;
                }
            }

            return string.IsNullOrEmpty(message);
        }

        /// <summary>
        /// Pairs a displayed title with the resource name that BuildRequest sends as
        /// ResourceNameTemplate.
        /// </summary>
        public class ReportTemplateModel
        {
            private string _resourceName;

            public string Title { get; set; }

            public string GetResourceName()
            {
                return this._resourceName;
            }

            public void SetResourceName(string resourceName)
            {
                this._resourceName = resourceName;
            }
        }
    }
}
