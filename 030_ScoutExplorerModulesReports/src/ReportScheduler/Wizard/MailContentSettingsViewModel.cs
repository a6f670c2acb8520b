/*
 * Drives the wizard page where a scheduled report's mail text and saved mail templates are edited.
 * Values are loaded from the shared SchedulerWizardContext in the constructor and in OnInit. They
 * change through the bound properties and the three commands, and are written back to the context
 * only in ApplyPageChanges. Selecting a template pushes its body and flag into MailBody and
 * UseStandardMailBody, while typing into MailBodyContent clears the selection. The commands must
 * exist before SelectedTemplate is set, because its setter refreshes them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Explorer.Modules.Reports.Properties;
using Scout.Explorer.Modules.Reports.SchedulerMailContentSettings;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Wizards;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    public class MailContentSettingsViewModel : WizardPageViewModelBase
    {
        #region Private Fields

        private readonly SchedulerWizardContext _context;

        /// <summary>
        /// Holds view models saved on this page since the last OnInit, which empties it.
        /// </summary>
        private readonly List<MailContentTemplateViewModel> _addedTemplates;

        /// <summary>
        /// Holds view models removed on this page since the last OnInit, which empties it.
        /// </summary>
        private readonly List<MailContentTemplateViewModel> _removedTemplates;

        private string _mailBody;

        private bool _useStandardMailBody;

        #endregion Private Fields

        #region Public Constructors

        public MailContentSettingsViewModel(SchedulerWizardContext context)
        {
            _context = context;
            _addedTemplates = new List<MailContentTemplateViewModel>();
            _removedTemplates = new List<MailContentTemplateViewModel>();
            ReportTemplates = new ObservableCollection<MailContentTemplateViewModel>();
            // The order matters: when the flag is true, its setter overwrites MailBody with the
            // standard resource text, so the reverse order would let the context's stored text
            // win.
            MailBody = context.MailBody;
            UseStandardMailBody = context.UseStandardMailBody;

            // Saving is enabled while the page's IsValid holds; the SelectedTemplate setter raises
            // the IsValid change so this check is re-run.
            SaveTemplateCommand = new DelegateCommand(SaveTemplate, () => IsValid);
            RemoveTemplateCommand = new DelegateCommand(RemoveTemplate, CanRemoveTemplate);
            SetDefaultTemplateCommand = new DelegateCommand(SetDefautTemplate, CanSetDefault);
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Private setter target; it raises change notice for MailBody and for MailBodyContent,
        /// which shows the same text.
        /// </summary>
        private string MailBody
        {
            get { return _mailBody; }
            set
            {
                _mailBody = value;
                RaisePropertyChanged(nameof(MailBody)); 
                RaisePropertyChanged(nameof(MailBodyContent));
            }
        }

        public string MailBodyContent
        {
            get { return _mailBody; }
            set
            {
                MailBody = value;
                // Editing the text drops the selection, since the body no longer matches a
                // template; a null selection makes ApplySelectedTemplate return early, so the
                // typed text is kept.
                SelectedTemplate = null;
            }
        }

        public bool UseStandardMailBody
        {
            get { return _useStandardMailBody; }
            set
            {
                _useStandardMailBody = value;
                // Turning the flag on replaces the body with the standard text; turning it off
                // leaves the current text in place until it is edited.
                if (_useStandardMailBody)
                    MailBody = Scout.Plugins.Core.Properties.Resources.Reports_EmailBody;
                RaisePropertyChanged(nameof(UseStandardMailBody));
            }
        }

        public ObservableCollection<MailContentTemplateViewModel> ReportTemplates { get; private set; }

        /// <summary>
        /// Copies into an array, so the context gets a snapshot that later edits to ReportTemplates
        /// do not change.
        /// </summary>
        private MailContentTemplateViewModel[] GetTemplateViewModels(IEnumerable<MailContentTemplateViewModel> viewModels)
        {
            return viewModels.ToArray();
        }

        private MailContentTemplateViewModel _selectedTemplate;

        public MailContentTemplateViewModel SelectedTemplate
        {
            get { return _selectedTemplate; }
            set
            {
                _selectedTemplate = value;
                // Applied before the change notices, so listeners see the template's body and flag
                // together with the new selection.
                ApplySelectedTemplate();
                RaisePropertyChanged(nameof(SelectedTemplate));
                RaiseIsValidChanged();
                InvalidateCommands();
            }
        }

        private MailContentTemplateViewModel _defaultTemplate;

        public MailContentTemplateViewModel DefaultTemplate
        {
            get { return _defaultTemplate; }
            set
            {
                _defaultTemplate = value;
                RaisePropertyChanged(nameof(DefaultTemplate));
                // IsDefault on the items raises no notice of its own, so this list notice is what
                // tells bound views that the default moved.
                RaisePropertyChanged(nameof(ReportTemplates));
            }
        }

        public DelegateCommand SaveTemplateCommand { get; private set; }

        public DelegateCommand RemoveTemplateCommand { get; private set; }

        public DelegateCommand SetDefaultTemplateCommand { get; private set; }

        #endregion Public Properties

        #region Public methods

        public sealed override void OnInit()
        {
            _addedTemplates.Clear();
            _removedTemplates.Clear();

            if (_context.AvailableReportSchedulerTemplateViewModels != null)
            {
                // The new collection holds the same item objects as the context, so flag changes
                // such as IsDefault act on those objects directly.
                ReportTemplates = new ObservableCollection<MailContentTemplateViewModel>(_context.AvailableReportSchedulerTemplateViewModels);

                RaisePropertyChanged(nameof(ReportTemplates));

                // Null when no item has IsDefault set; if several do, the first one in the list
                // wins.
                DefaultTemplate = ReportTemplates.FirstOrDefault(template => template.IsDefault);
                // Null when no id is stored or the id matches no template; a match applies its
                // body through the setter.
                SelectedTemplate = _context.SelectedTemplateGuid.HasValue 
                    ? ReportTemplates.FirstOrDefault(template => template.Id == _context.SelectedTemplateGuid.Value) 
                    : null;
            }
            // Runs after the selection, so the context's stored body and flag override whatever
            // the selected template just applied.
            MailBody = _context.MailBody;
            UseStandardMailBody = _context.UseStandardMailBody;
            InvalidateCommands();
        }

        public override bool ApplyPageChanges()
        {
            // When the context offered no templates, ReportTemplates is still the list made in the
            // constructor, so an empty or locally saved list is written.
            _context.AvailableReportSchedulerTemplateViewModels = GetTemplateViewModels(ReportTemplates);
            _context.MailBody = MailBody;
            _context.UseStandardMailBody = UseStandardMailBody;
            // Null when nothing is selected, which OnInit later reads back as no selection.
            _context.SelectedTemplateGuid = SelectedTemplate?.Id;
            // Always accepts, so this page never blocks moving on.
            return true;
        }

        #endregion Public methods

        #region Private methods

        private void AddReportTemplate(SchedulerMailContentTemplate template)
        {
            // New templates start as neither default nor standard, so they can be removed and made
            // default later.
            var templateViewModel = new MailContentTemplateViewModel(template, false);
            ReportTemplates.Add(templateViewModel);
            RaisePropertyChanged(nameof(ReportTemplates));
            _addedTemplates.Add(templateViewModel);
            // Selecting it reapplies its body, which matches the current text because
            // CreateReportTemplate copied that text.
            SelectedTemplate = templateViewModel;
            InvalidateCommands();
        }

        private void ApplySelectedTemplate()
        {
            var selected = _selectedTemplate;
            if (selected == null) return;
            // For example, a template with UseCustomMailBody false sets the standard flag and so
            // loads the standard text; one with true clears the flag and loads its own body.
            UseStandardMailBody = !selected.UseCustomMailBody;
            if (selected.UseCustomMailBody)
                MailBody = selected.CustomMailBody;
        }

        private void SetDefautTemplate()
        {
            // The old default is cleared first so that one item carries the flag; SelectedTemplate
            // is non-null here because CanSetDefault guards the command.
            if (DefaultTemplate != null)
                DefaultTemplate.IsDefault = false;
            DefaultTemplate = SelectedTemplate;
            DefaultTemplate.IsDefault = true;
            InvalidateCommands();
        }

        private bool CanSetDefault()
        {
            if (SelectedTemplate == null) return false;
            return !SelectedTemplate.IsDefault;
        }

        private void RemoveTemplate()
        {
            // Removing the default template passes the flag to the standard templates.
            if (SelectedTemplate.IsDefault)
                SetStandartTemplateIsDefault();

            _removedTemplates.Add(SelectedTemplate);
            ReportTemplates.Remove(SelectedTemplate);
            // Selection moves to the first remaining template, or to null when the list is now
            // empty.
            SelectedTemplate = ReportTemplates.FirstOrDefault();
            InvalidateCommands();
        }

        private void SetStandartTemplateIsDefault()
        {
            // Every standard template gets IsDefault; with several, DefaultTemplate ends on the
            // last one in list order.
            foreach (var template in ReportTemplates)
            {
                if (!template.IsStandard) continue;
                template.IsDefault = true;
                DefaultTemplate = template;
            }
        }

        private void SaveTemplate()
        {
            ShowSaveDialog();
        }

        private void ShowSaveDialog()
        {
            DialogHelper.ShowPrompt(Resources.ReportController_TemplateEnterName, OnTemplateDialogClosed);
        }

        private void OnTemplateDialogClosed(string name)
        {
            // An empty or taken name shows the already-exists message and reopens the prompt, so
            // the dialog repeats until a usable name is entered.
            if (IsTemplateNameCorrect(name))
            {
                var template = CreateReportTemplate(name);
                AddReportTemplate(template);
                InvalidateCommands();
            }
            else
            {
                DialogHelper.ShowMessage(Resources.ReportController_TemplateAlreadyExists);
                ShowSaveDialog();
            }
        }

        private bool IsTemplateNameCorrect(string name)
        {
            // String inequality is ordinal and case-sensitive, so names such as "Weekly" and
            // "weekly" can both exist.
            return 
                // Name is correct if:
                // 1. Not empty:
                !string.IsNullOrEmpty(name) &&
                // 2. No other template with the same name
                ReportTemplates.All(item => item.Name != name)
             ;
        }

        private SchedulerMailContentTemplate CreateReportTemplate(string name)
        {
            bool useCustomMailBody = !UseStandardMailBody;
            // The body is stored only for custom text; with the standard flag on it is null, and
            // applying the template later loads the standard text again.
            string customMailBody = useCustomMailBody ? MailBody : null;
            // Each save gets a fresh Guid, which SelectedTemplateGuid later uses to find the
            // template.
            return new SchedulerMailContentTemplate(Guid.NewGuid(), name, useCustomMailBody, customMailBody);
        }

        private bool CanRemoveTemplate()
        {
            // Standard templates can never be removed; an empty list or no selection also disables
            // the command.
            return ReportTemplates != null && ReportTemplates.Any() && SelectedTemplate != null && !SelectedTemplate.IsStandard;
        }

        #endregion Private methods

        /// <summary>
        /// Called after each change to the selection, the list or the default, so the three buttons
        /// re-run their can-execute checks.
        /// </summary>
        private void InvalidateCommands()
        {
            SaveTemplateCommand.RaiseCanExecuteChanged();
            RemoveTemplateCommand.RaiseCanExecuteChanged();
            SetDefaultTemplateCommand.RaiseCanExecuteChanged();
        }
    }
}
