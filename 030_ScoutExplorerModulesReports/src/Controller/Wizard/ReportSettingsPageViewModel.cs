/*
 * Backs the report wizard page where the user picks a saved report template, edits that report
 * type's settings and columns, chooses the report culture, and manages user templates. OnInit
 * loads everything for the report chosen in the shared ReportWizardContext: the descriptor,
 * editor, settings view, templates and quick-build default. Template selection then pushes
 * columns, culture and settings into the page. Column and target-type changes go back through the
 * report's editor and target handler. Added or removed templates are held locally until
 * ApplyPageChanges writes them, with the chosen settings, columns, template and culture, back to
 * the context.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

using Scout.Explorer.Modules.Reports.ColumnsEditor;
using Scout.Explorer.Modules.Reports.CoreReports;
using Scout.Explorer.Modules.Reports.Targets;
using Scout.Explorer.Modules.Reports.Templates;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Globalization;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;

#endregion

namespace Scout.Explorer.Modules.Reports.Controller.Wizard
{
    /// <summary>
    /// Page validity combines the base page state, the report-specific settings view model and the
    /// columns view model, so the wizard only moves on when all of them are valid.
    /// </summary>
    public class ReportSettingsPageViewModel : WizardPageViewModelBase
    {
        #region Fields

        private readonly ReportWizardContext _context;
        /// <summary>
        /// Templates saved during this visit to the page; they reach the context only in
        /// ApplyPageChanges and are dropped on re-initialisation.
        /// </summary>
        private readonly List<ReportTemplateViewModel> _addedTemplates;
        /// <summary>
        /// Templates deleted during this visit, held like _addedTemplates until ApplyPageChanges.
        /// </summary>
        private readonly List<ReportTemplateViewModel> _removedTemplates;
        /// <summary>
        /// Description of the report type loaded in OnInit; FixTemplateColumns,
        /// CreateReportTemplate and ApplyPageChanges read its ReportTypeId.
        /// </summary>
        private ReportDescription _currentReport;
        private IReportEditor _currentEditor;
        private IReportTargetTypeChangedHandler _reportTargetTypeChangedHandler;
        private ObservableCollection<ReportTemplateViewModel> _reportTemplates;
        private ReportTemplateViewModel _selectedTemplate;
        private IReportSettingsViewModel _settingsViewModel;
        private FrameworkElement _settingsView;
        private ReportColumnsViewModel _reportColumns;
        private ReportTemplateViewModel _quickBuildDefaultTemplate;
        private DelegateCommand _saveTemplateCommand;
        private DelegateCommand _removeTemplateCommand;
        private DelegateCommand _setQuickBuildTemplateCommand;
        /// <summary>
        /// Report the page was last initialised for; OnNavigated compares it with the context to
        /// decide whether OnInit must run again.
        /// </summary>
        public ReportTypeViewModel SelectedReport;
        /// <summary>
        /// Re-entrancy guard: while set, UpdateColumns returns at once, so column events raised
        /// during target handling or validation do not start a nested validation pass.
        /// </summary>
        private bool _isUpdatingColumns;
        private ObservableCollection<ReportCultureViewModel> _availableCultures;
        private ReportCultureViewModel _selectedCulture;

        #endregion

        #region Ctor

        public ReportSettingsPageViewModel(ReportWizardContext context)
        {
            _context = context;
            _addedTemplates = new List<ReportTemplateViewModel>();
            _removedTemplates = new List<ReportTemplateViewModel>();

            InitializeCultures();
            // Commands are created before any SelectedTemplate assignment, because that setter
            // calls InvalidateCommands, which dereferences all three commands.
            SaveTemplateCommand = new DelegateCommand(SaveTemplate, () => IsValid);
            RemoveTemplateCommand = new DelegateCommand(RemoveTemplate, CanRemoveTemplate);
            SetQuickBuildTemplateCommand = new DelegateCommand(SetForQuickBuild, CanSetForQuickBuild);
            if (context != null)
            {
                // A target type change first lets the report adjust its column editors, then
                // validates the columns; UpdateColumns runs after OnReportTargetTypeChanged has
                // cleared the guard flag, so it is not skipped.
                context.SelectedReportTargetTypeChanged += (sender, args) =>
                {
                    OnReportTargetTypeChanged();
                    UpdateColumns();
                };
            }
        }

        #endregion

        #region Templates

        public ObservableCollection<ReportTemplateViewModel> ReportTemplates
        {
            get { return _reportTemplates; }
            set { _reportTemplates = value; }
        }

        /// <summary>
        /// Assigning the same template again still re-applies it, because the setter has no
        /// equality check; the template is applied before validity and command state are refreshed,
        /// so those see the new columns and settings.
        /// </summary>
        public ReportTemplateViewModel SelectedTemplate
        {
            get { return _selectedTemplate; }
            set
            {
                _selectedTemplate = value;
                RaisePropertyChanged("SelectedTemplate");
                ApplySelectedTemplate();
                RaisePropertyChanged("HasTemplateSelected");
                RaiseIsValidChanged();
                InvalidateCommands();
            }
        }

        /// <summary>
        /// Copies a template into the page: columns are first aligned with the standard template,
        /// then loaded into the columns editor (empty when none), the culture is switched only when
        /// the template names one found in AvailableCultures, and the settings are handed to the
        /// settings view model and validated against the current request.
        /// </summary>
        private void ApplySelectedTemplate()
        {
            var selectedTemplate = _selectedTemplate;
            if (selectedTemplate == null)
            {
                return;
            }

            FixTemplateColumns(selectedTemplate);
            var columns = selectedTemplate.ReportColumns;
            if (columns != null)
            {
                ReportColumns.SetColumns(columns.ReportColumns ?? new ReportColumn[0]);
            }
            else
            {
                ReportColumns.SetColumns(new ReportColumn[0]);
            }

            if (!string.IsNullOrEmpty(selectedTemplate.ReportCulture))
            {
                var culture = AvailableCultures.FirstOrDefault(item => item.CultureInfo.Name == selectedTemplate.ReportCulture);

                if (culture != null)
                {
                    ApplyCulture(culture);
                }
            }

            var viewModel = SettingsViewModel;
            if (viewModel != null)
            {
                try
                {
                    // The settings view model receives the result of Clone() rather than the
                    // template's own settings object; a template without settings passes null.
                    var settings = selectedTemplate.ReportSettings != null ? selectedTemplate.ReportSettings.Clone() : null;
                    viewModel.SetSettings(settings);
                    viewModel.ValidateSettings(_context.GetReportRequest());
                }
                catch (Exception exception)
                {
                    // A failure while loading or validating settings is logged and swallowed, so
                    // the selection itself still takes effect.
                    LogManager.ExceptionLog.ErrorException(exception);
                }
            }
        }

        /// <summary>
        ///     Aligns columns of user defined report templates with the current standard template columns.
        ///     If the template defines columns that do not exist in the standard template, the columns are removed.
        ///     If the standard template contains a column not existing in the user defined template, the column is added.
        /// </summary>
        private void FixTemplateColumns(ReportTemplateViewModel selectedTemplate)
        {
            if (selectedTemplate == null)
            {
                return;
            }

            if (selectedTemplate.IsDefault)
            {
                // Skip validation of standard template.
                return;
            }

            var reportDescriptor = ReportDescriptionController.Instance.GetDescriptor(_currentReport.ReportTypeId);
            if (reportDescriptor == null)
            {
                return;
            }

            var standardTemplate = reportDescriptor.GetReportDefaultTemplate();
            if (standardTemplate == null || standardTemplate.ReportColumns == null)
            {
                return;
            }

            // Worked example: standard columns [A, B, C] and template columns [A visible, C
            // hidden, X] give [A visible, B hidden, C hidden]; X is dropped, B is added as hidden,
            // and the order follows the standard template. If the template has duplicate names,
            // the last one decides visibility.
            var standardColumns = standardTemplate.ReportColumns.Clone()?.ReportColumns ?? new ReportColumn[0];
            var templateColumns = new Dictionary<string, ReportColumn>();
            foreach (var column in (selectedTemplate.ReportColumns ?? new ReportColumnCollection()).ReportColumns ?? new ReportColumn[0])
            {
                if (column != null)
                {
                    templateColumns[column.Name] = column;
                }
            }

            var fixedColumns = new List<ReportColumn>(standardColumns.Length);
            foreach (var standardColumn in standardColumns)
            {
                if (standardColumn != null)
                {
                    ReportColumn templateColumn;
                    if (templateColumns.TryGetValue(standardColumn.Name, out templateColumn))
                    {
                        // Only visibility is taken from the user template; every other column
                        // property comes from the standard column.
                        standardColumn.IsVisible = templateColumn.IsVisible;
                    }
                    else
                    {
                        standardColumn.IsVisible = false;
                    }

                    fixedColumns.Add(standardColumn);
                }
            }

            // The template view model is overwritten in place, so the aligned columns persist for
            // later selections of the same template.
            selectedTemplate.ReportColumns = new ReportColumnCollection(fixedColumns.ToArray());
        }

        #endregion

        #region Settings

        public IReportSettingsViewModel SettingsViewModel
        {
            get { return _settingsViewModel; }
            private set { _settingsViewModel = value; }
        }

        public FrameworkElement SettingsView
        {
            get { return _settingsView; }
            private set { _settingsView = value; }
        }

        /// <summary>
        /// Has no change notification of its own; OnInit raises HasSettings after replacing
        /// SettingsView.
        /// </summary>
        public bool HasSettings { get { return SettingsView != null; } }

        public ReportColumnsViewModel ReportColumns
        {
            get { return _reportColumns; }
            private set { _reportColumns = value; }
        }

        #endregion

        #region QuickBuilding

        public ReportTemplateViewModel QuickBuildDefaultTemplate
        {
            get { return _quickBuildDefaultTemplate; }
            set
            {
                _quickBuildDefaultTemplate = value;
                RaisePropertyChanged("HasQuickBuildDefaultTemplate");
                RaisePropertyChanged("CanAddReportTemplate");
            }
        }

        #endregion

        #region Command Properties

        public DelegateCommand SaveTemplateCommand
        {
            get { return _saveTemplateCommand; }
            private set { _saveTemplateCommand = value; }
        }

        public DelegateCommand RemoveTemplateCommand
        {
            get { return _removeTemplateCommand; }
            private set { _removeTemplateCommand = value; }
        }

        public DelegateCommand SetQuickBuildTemplateCommand
        {
            get { return _setQuickBuildTemplateCommand; }
            private set { _setQuickBuildTemplateCommand = value; }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Rebuilds the page for the report currently in the context. Selections stored in the
        /// context are cleared when the report type differs from the previous one, so settings of
        /// another report type are never applied. The template is selected before the stored
        /// context columns, settings and culture are applied, so values kept from an earlier pass
        /// through the wizard override the template's.
        /// </summary>
        public sealed override void OnInit()
        {
            if (_context.PreviousReportType.HasValue && _context.SelectedReport != null)
            {
                if (_context.SelectedReport.ReportTypeId != _context.PreviousReportType.Value)
                {
                    _context.SelectedReportColumns = null;
                    _context.SelectedReportSettings = null;
                    _context.SelectedReportCultureName = null;
                    _context.SelectedReportTemplate = null;
                }
            }
            SelectedReport = _context.SelectedReport;

            _addedTemplates.Clear();
            _removedTemplates.Clear();

            var reportType = _context.SelectedReport;
            var reportDescriptor = reportType != null ? ReportDescriptionController.Instance.GetDescriptor(reportType.ReportTypeId) : null;
            _currentReport = reportDescriptor != null ? reportDescriptor.GetReportDescription() : null;

            // Handlers are removed before being attached again because OnInit can run several
            // times on the same columns view model, for example from OnNavigated; without this
            // each run would add another subscription.
            if (ReportColumns != null)
            {
                ReportColumns.IsValidChanged -= OnReportColumnsIsValidChanged;
                ReportColumns.ColumnCheckedChanged -= OnReportColumnIsVisibleChanged;
                ReportColumns.PropertyChanged -= OnReportColumnsPropertyChanged;
            }
            else
            {
                ReportColumns = new ReportColumnsViewModel(null);
            }

            ReportColumns.IsValidChanged += OnReportColumnsIsValidChanged;
            ReportColumns.ColumnCheckedChanged += OnReportColumnIsVisibleChanged;
            ReportColumns.PropertyChanged += OnReportColumnsPropertyChanged;

            var reportEditor = reportType != null ? ReportViewController.Instance.GetEditor(reportType.ReportTypeId) : null;
            _currentEditor = reportEditor;
            var reportTargetTypeChangedHandler = reportType != null ? ReportViewController.Instance.GetReportTargetTypeChangedHandler(reportType.ReportTypeId) : null;
            _reportTargetTypeChangedHandler = reportTargetTypeChangedHandler;
            var reportSettingsView = reportEditor != null ? reportEditor.GetSettingsView() : null;
            if (reportSettingsView != null)
            {
                SettingsView = reportSettingsView.View;
                SettingsViewModel = reportSettingsView.Model;
            }
            else
            {
                SettingsView = null;
                SettingsViewModel = null;
            }

            ReportTemplates = new ObservableCollection<ReportTemplateViewModel>(_context.GetReportTemplates());
            RaisePropertyChanged("CanAddReportTemplate");
            if (_context.SelectedReportTemplate != null)
            {
                // Tries to reselect the template stored in the context by Id; if it is gone, falls
                // back to the quick-build template, then the standard template, then the first
                // entry.
                SelectedTemplate = ReportTemplates.Where(template => template != null && template.ReportTemplate != null)
                                                  .FirstOrDefault(template => template.ReportTemplate.Id == _context.SelectedReportTemplate.Id)
                                   ?? GetQuickBuildTemplateOrStandart(ReportTemplates);
            }
            else
            {
                SelectedTemplate = GetQuickBuildTemplateOrStandart(ReportTemplates);
            }

            // context
            if (_context.SelectedReportColumns != null)
            {
                ReportColumns.SetColumns(_context.SelectedReportColumns);
            }
            if (_context.SelectedReportSettings != null && SettingsViewModel != null)
            {
                SettingsViewModel.SetSettings(_context.SelectedReportSettings);
            }

            if (_context.SelectedReportCultureName != null)
            {
                // Culture lookup order: the stored culture name, then the application's current
                // culture, then the first available culture.
                var culture = AvailableCultures.FirstOrDefault(item => item.CultureInfo.Name == _context.SelectedReportCultureName) ??
                              AvailableCultures.FirstOrDefault(item => item.CultureInfo.Name == GlobalizationController.Instance.CurrentCulture.Name) ??
                              AvailableCultures.FirstOrDefault();

                if (culture != null)
                {
                    ApplyCulture(culture);
                }
            }

            // Guarantees a culture when neither the template nor the context supplied one;
            // ApplyCulture is used so this default does not set IsChanged.
            if (SelectedCulture == null)
            {
                var culture = AvailableCultures.FirstOrDefault(item => item.CultureInfo.Name == GlobalizationController.Instance.CurrentCulture.Name) ??
                              AvailableCultures.FirstOrDefault();
                ApplyCulture(culture);
            }

            // The quick-build default for this report type comes from the context map and its
            // IsQuickBuildDefault flag is set so it appears marked in the list.
            if (reportType != null && _context.QuickBuildDefaultTemplates.ContainsKey(reportType.ReportTypeId))
            {
                QuickBuildDefaultTemplate = _context.QuickBuildDefaultTemplates[reportType.ReportTypeId];
                QuickBuildDefaultTemplate.IsQuickBuildDefault = true;
            }
            else
            {
                QuickBuildDefaultTemplate = null;
            }

            RaisePropertyChanged("HasQuickBuildDefaultTemplate");
            RaisePropertyChanged("SettingsView");
            RaisePropertyChanged("HasSettings");
            RaisePropertyChanged("ReportColumns");
            RaisePropertyChanged("ReportTemplates");
            RaisePropertyChanged("SelectedTemplate");
            RaisePropertyChanged("AvailableCultures");
            InvalidateCommands();
        }

        /// <summary>
        /// Picks the initial template. Priority: quick-build default, then standard (IsDefault),
        /// then the first entry. When several templates carry a flag, the last one in the list
        /// wins. For [T1, Standard, T2 quick-build] the result is T2; for [T1, T2] with no flags it
        /// is T1, even if that entry is null.
        /// </summary>
        private ReportTemplateViewModel GetQuickBuildTemplateOrStandart(ObservableCollection<ReportTemplateViewModel> reportTemplates)
        {
            if (reportTemplates == null || reportTemplates.Count == 0)
            {
                return null;
            }

            ReportTemplateViewModel quickBuildTemplate = null;
            ReportTemplateViewModel defaultTemplate = null;
            foreach (var template in reportTemplates)
            {
                if (template != null)
                {
                    if (template.IsDefault)
                    {
                        defaultTemplate = template;
                    }

                    if (template.IsQuickBuildDefault)
                    {
                        quickBuildTemplate = template;
                    }
                }
            }

            if (quickBuildTemplate != null)
            {
                return quickBuildTemplate;
            }
            if (defaultTemplate != null)
            {
                return defaultTemplate;
            }

            return reportTemplates[0];
        }

        /// <summary>
        /// Only a change of the ReportTargets property triggers target handling followed by column
        /// validation; other property changes on the columns view model are ignored.
        /// </summary>
        private void OnReportColumnsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ReportTargets")
            {
                // Notify the report to update its target handling.
                OnReportTargetTypeChanged();
                UpdateColumns();
            }
        }

        /// <summary>
        /// Any column visibility toggle revalidates the columns through the report editor, unless
        /// the guard flag is already set.
        /// </summary>
        private void OnReportColumnIsVisibleChanged(object sender, EventArgs e)
        {
            UpdateColumns();
        }

        /// <summary>
        /// Passes the column editors and the selected target's info to the report's target-type
        /// handler. It sets the guard flag without checking it, so column events raised by the
        /// handler cannot start UpdateColumns; the finally block always clears the flag, including
        /// on the early returns when context, handler, columns or target type is missing.
        /// </summary>
        private void OnReportTargetTypeChanged()
        {
            _isUpdatingColumns = true;
            try
            {
                var context = _context;
                if (context == null)
                {
                    return;
                }

                var targetTypeChangedHandler = _reportTargetTypeChangedHandler;
                if (targetTypeChangedHandler == null)
                {
                    return;
                }

                var columns = ReportColumns;
                if (columns == null)
                {
                    return;
                }

                var columnEditors = columns.Columns;
                if (columnEditors == null)
                {
                    return;
                }

                var selectedReportTargetType = context.SelectedReportTargetType;
                if (selectedReportTargetType == null)
                {
                    return;
                }

                var targetInfo = selectedReportTargetType.TargetInfo;

                targetTypeChangedHandler.OnReportTargetTypeChanged(
                    columnEditors.OfType<IReportColumnEditor>().ToArray(),
                    targetInfo);
            }
            catch (Exception exception)
            {
                LogManager.ExceptionLog.ErrorException(exception);
            }
            finally
            {
                _isUpdatingColumns = false;
            }
        }

        /// <summary>
        /// Lets the report editor validate the current column editors against the selected target.
        /// Returns without work when a pass is already running or when editor, columns or target
        /// type is missing. Exceptions are logged rather than rethrown, so a faulty editor cannot
        /// break column editing.
        /// </summary>
        private void UpdateColumns()
        {
            if (_isUpdatingColumns)
            {
                return;
            }

            _isUpdatingColumns = true;
            try
            {
                var context = _context;
                if (context == null)
                {
                    return;
                }

                var editor = _currentEditor;
                if (editor == null)
                {
                    return;
                }

                var columns = ReportColumns;
                if (columns == null)
                {
                    return;
                }

                var columnEditors = columns.Columns;
                if (columnEditors == null)
                {
                    return;
                }

                var selectedReportTargetType = context.SelectedReportTargetType;
                if (selectedReportTargetType == null)
                {
                    return;
                }

                var targetInfo = selectedReportTargetType.TargetInfo;

                editor.ValidateColumns(
                    new ReadOnlyList<IReportColumnEditor>(
                        columnEditors
                            .OfType<IReportColumnEditor>()
                            .ToArray()),
                    targetInfo);
            }
            catch (Exception exception)
            {
                LogManager.ExceptionLog.ErrorException(exception);
            }
            finally
            {
                _isUpdatingColumns = false;
            }
        }

        /// <summary>
        /// Column validity affects both the page's IsValid and the Save command's CanExecute, so
        /// both are refreshed.
        /// </summary>
        private void OnReportColumnsIsValidChanged(object sender, EventArgs e)
        {
            InvalidateCommands();
            RaiseIsValidChanged();
        }

        /// <summary>
        /// Re-initialises when the context's report changed since the last OnInit, then revalidates
        /// settings against the current request and attaches the validity handler; removing it
        /// first keeps a single subscription over repeated navigations.
        /// </summary>
        public override void OnNavigated()
        {
            base.OnNavigated();

            if (_context.SelectedReport != SelectedReport)
            {
                OnInit();
            }

            var settingsViewModel = SettingsViewModel;
            if (settingsViewModel != null)
            {
                try
                {
                    settingsViewModel.ValidateSettings(_context.GetReportRequest());

                    settingsViewModel.IsValidChanged -= OnSettingsIsValidChanged;
                    settingsViewModel.IsValidChanged += OnSettingsIsValidChanged;
                }
                catch (Exception exception)
                {
                    LogManager.ExceptionLog.ErrorException(exception);
                }
            }
        }

        /// <summary>
        /// Same refresh as OnReportColumnsIsValidChanged, but triggered by the settings view model.
        /// </summary>
        private void OnSettingsIsValidChanged(object sender, EventArgs e)
        {
            InvalidateCommands();
            RaiseIsValidChanged();
        }

        public override bool IsValid
        {
            get
            {
                // A null settings or columns view model counts as valid, so reports without a
                // settings view can still pass.
                return base.IsValid
                       && (SettingsViewModel == null || SettingsViewModel.IsValid)
                       && (ReportColumns == null || ReportColumns.IsValid);
            }
        }

        /// <summary>
        /// Writes this page's state to the context and always returns true.
        /// </summary>
        public override bool ApplyPageChanges()
        {
            // A template both added and removed in this session cancels out. Example: added [A,
            // B], removed [B, C] leaves added [A] and removed [C], so the context never receives
            // B.
            foreach (var template in _addedTemplates.ToArray())
            {
                if (_removedTemplates.Contains(template))
                {
                    _addedTemplates.Remove(template);
                    _removedTemplates.Remove(template);
                }
            }

            _context.AddReportTemplates(_addedTemplates.ToArray());
            _context.RemoveReportTemplates(_removedTemplates.ToArray());

            // Culture and UI culture are always stored with the same name.
            _context.SelectedReportSettings = SettingsViewModel != null ? SettingsViewModel.GetSettings() : null;
            _context.SelectedReportColumns = ReportColumns.GetColumns();
            _context.SelectedReportTemplate = _selectedTemplate != null ? _selectedTemplate.ReportTemplate : null;
            _context.SelectedReportCultureName = SelectedCultureName;
            _context.SelectedReportUiCultureName = SelectedCultureName;

            // The quick-build map is only updated for report types that already have an entry; a
            // new entry is never created here.
            if (_context.QuickBuildDefaultTemplates.ContainsKey(_currentReport.ReportTypeId))
            {
                _context.QuickBuildDefaultTemplates[_currentReport.ReportTypeId] = QuickBuildDefaultTemplate;
            }

            // Pending lists are cleared after writing so a second call does not add or remove the
            // same templates again.
            _addedTemplates.Clear();
            _removedTemplates.Clear();

            return true;
        }

        /// <summary>
        /// Detaches validity handlers so an abandoned page no longer reacts to its view models;
        /// OnNavigated reattaches the settings handler when the page is shown again.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();

            if (SettingsViewModel != null)
            {
                SettingsViewModel.IsValidChanged -= OnSettingsIsValidChanged;
            }

            if (ReportColumns != null)
            {
                ReportColumns.IsValidChanged -= OnReportColumnsIsValidChanged;
            }
        }

        #endregion

        #region Private methods

        private void SaveTemplate()
        {
            ShowSaveDialog();
        }

        /// <summary>
        /// The dialog receives the current template collection; only a true dialog result creates,
        /// adds and selects a template, while a false or null result leaves everything unchanged.
        /// </summary>
        private void ShowSaveDialog()
        {
            var viewModel = new ReportTemplateSettingsViewModel(_reportTemplates);
            var view = new ReportTemplateSettingsView
                       {
                           DataContext = viewModel
                       };

            DialogHelper.ShowWindow(view, viewModel, (result) =>
                                                     {
                                                         if (result == true)
                                                         {
                                                             var name = viewModel.ReportName;
                                                             var reportTemplate = CreateReportTemplate(name);
                                                             AddReportTemplate(reportTemplate);
                                                             InvalidateCommands();
                                                         }
                                                     });
        }

        /// <summary>
        /// Captures the page's current settings, columns and culture as a new template with a fresh
        /// Guid. Returns null when no report description is loaded. Missing columns become an empty
        /// column collection.
        /// </summary>
        private ReportSettingsTemplate CreateReportTemplate(string name)
        {
            var currentReport = _currentReport;
            if (currentReport == null)
            {
                return null;
            }

            var settingsViewModel = SettingsViewModel;
            var settings = settingsViewModel != null ? settingsViewModel.GetSettings() : null;

            var columns = ReportColumns;
            var standardColumns = columns != null ? columns.GetColumns() ?? new ReportColumn[0] : new ReportColumn[0];

            return new ReportSettingsTemplate
                   {
                       Id = Guid.NewGuid(),
                       ReportTypeId = currentReport.ReportTypeId,
                       Name = name,
                       ReportSettings = settings,
                       ReportColumns = new ReportColumnCollection(standardColumns),
                       CustomCultureName = SelectedCultureName,
                       CustomUiCultureName = SelectedCultureName
                   };
        }

        #endregion

        #region Culture and UiCulture

        public ObservableCollection<ReportCultureViewModel> AvailableCultures
        {
            get { return _availableCultures; }
            private set { _availableCultures = value; }
        }

        /// <summary>
        /// The user-facing setter ignores reassignment of the same value and marks the page as
        /// changed; programmatic changes go through ApplyCulture, which does neither.
        /// </summary>
        public ReportCultureViewModel SelectedCulture
        {
            get { return _selectedCulture; }
            set
            {
                if (_selectedCulture == value)
                {
                    return;
                }

                _selectedCulture = value;
                RaisePropertyChanged("SelectedCulture");
                IsChanged = true;
            }
        }

        /// <summary>
        /// Null when no culture is selected or the selected entry has no CultureInfo; this null is
        /// stored in the context and in new templates.
        /// </summary>
        public string SelectedCultureName
        {
            get
            {
                if (_selectedCulture != null && _selectedCulture.CultureInfo != null)
                {
                    return _selectedCulture.CultureInfo.Name;
                }
                return null;
            }
        }

        private void ApplyCulture(ReportCultureViewModel value)
        {
            _selectedCulture = value;
            RaisePropertyChanged("SelectedCulture");
        }

        #endregion

        /// <summary>
        /// Builds the fixed list of two selectable report cultures, each with its CultureInfo, a
        /// relative flag image URI and a display name, all taken from the return values of
        /// GetNueYesik.
        /// </summary>
        private void InitializeCultures()
        {
            AvailableCultures = new ObservableCollection<ReportCultureViewModel>
                                {
                                    new ReportCultureViewModel
                                    {
                                        CultureInfo = new CultureInfo(MilestoneSuperStudio.LandingPage.Outcomes.Outcome6.GetNueYesik("8c4d3d6e-2a18-2dd7-ebb9-a93a07ad76ee")),
                                        FlagImage = new BitmapImage(new Uri(MilestoneSuperStudio
                                                                                .LandingPage.Outcomes.Outcome5
                                                                                .GetNueYesik("19a0640e-f235-4ea6-9bcb-ad13fdcbee53"),
                                                                            UriKind.Relative)),
                                        Name = MilestoneSuperStudio.LandingPage.Outcomes.Outcome7
                                                                   .GetNueYesik("957a019e-bade-438f-b226-d2890dfc7ed3")
                                    },
                                    new ReportCultureViewModel
                                    {
                                        CultureInfo = new CultureInfo(MilestoneSuperStudio.LandingPage.Outcomes.Outcome8.GetNueYesik("ceb5da77-9a92-44dd-8665-e8681f435be8")),
                                        FlagImage = new BitmapImage(new Uri(MilestoneSuperStudio
                                                                                .LandingPage.Iterations.Iteration1
                                                                                .GetNueYesik(
                                                                                    "a13981e9-b581-46d3-beae-890f7952bb4e"),
                                                                            UriKind.Relative)),
                                        Name = MilestoneSuperStudio.LandingPage.Outcomes.Outcome4
                                                                   .GetNueYesik("3ca918ec-4e7b-4d61-8df4-a007e2b4b40a")
                                    }
                                };
        }

        /// <summary>
        /// Wraps the template with its second constructor argument set to false, adds it to the
        /// visible list and to the pending additions, and selects it, which applies it to the page.
        /// </summary>
        private void AddReportTemplate(ReportSettingsTemplate template)
        {
            var reportTemplate = new ReportTemplateViewModel(template, false);
            ReportTemplates.Add(reportTemplate);
            _addedTemplates.Add(reportTemplate);
            SelectedTemplate = reportTemplate;
        }

        /// <summary>
        /// Records the selected template for removal before taking it out of the list. If it was
        /// the quick-build default, the first remaining template becomes both the selection and the
        /// new quick-build default; otherwise selection moves to the quick-build template or,
        /// lacking one, the first template.
        /// </summary>
        private void RemoveTemplate()
        {
            _removedTemplates.Add(SelectedTemplate);
            if (QuickBuildDefaultTemplate == SelectedTemplate)
            {
                ReportTemplates.Remove(SelectedTemplate);
                SelectedTemplate = ReportTemplates.FirstOrDefault();
                QuickBuildDefaultTemplate = SelectedTemplate;
                if (QuickBuildDefaultTemplate != null)
                {
                    QuickBuildDefaultTemplate.IsQuickBuildDefault = true;
                }
            }
            else
            {
                ReportTemplates.Remove(SelectedTemplate);
                SelectedTemplate = QuickBuildDefaultTemplate ?? ReportTemplates.FirstOrDefault();
            }

            InvalidateCommands();
        }

        /// <summary>
        /// The standard template can never be removed, and nothing is removable while no template
        /// is selected.
        /// </summary>
        private bool CanRemoveTemplate()
        {
            return ReportTemplates != null && ReportTemplates.Any() && SelectedTemplate != null && !SelectedTemplate.IsDefault;
        }

        /// <summary>
        /// Moves the quick-build flag from the previous default to the selected template, so at
        /// most one template holds it through this command. The CanExecute check guarantees
        /// SelectedTemplate is not null here.
        /// </summary>
        private void SetForQuickBuild()
        {
            if (QuickBuildDefaultTemplate != null)
            {
                QuickBuildDefaultTemplate.IsQuickBuildDefault = false;
            }
            QuickBuildDefaultTemplate = SelectedTemplate;
            QuickBuildDefaultTemplate.IsQuickBuildDefault = true;
            InvalidateCommands();
        }

        /// <summary>
        /// Disabled when the selected template already is the quick-build default, which avoids a
        /// no-op flag swap.
        /// </summary>
        private bool CanSetForQuickBuild()
        {
            return ReportTemplates != null && ReportTemplates.Any() && SelectedTemplate != null && SelectedTemplate != QuickBuildDefaultTemplate;
        }

        /// <summary>
        /// Called after every change that affects template selection, quick-build state or
        /// validity, so the buttons bound to the three commands update their enabled state.
        /// </summary>
        private void InvalidateCommands()
        {
            SaveTemplateCommand.RaiseCanExecuteChanged();
            RemoveTemplateCommand.RaiseCanExecuteChanged();
            SetQuickBuildTemplateCommand.RaiseCanExecuteChanged();
        }
    }
}
