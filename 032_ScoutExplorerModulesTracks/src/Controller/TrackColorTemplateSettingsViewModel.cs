/*
 * Backs a dialog that asks for a new track colour template name and rejects empty names or names
 * already in use. The constructor snapshots the existing template names, builds the Apply and
 * Cancel commands and hands them to the header and footer settings. Editing TemplateName raises a
 * property change and makes Apply re-check whether it can run. The string indexer validates
 * TemplateName and stores the outcome in IsValid, which CanApply reads. Apply and Cancel both end
 * the dialog through Completed, with true or false.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Explorer.Modules.Tracks.TrackDrawSettings.Color;

namespace Scout.Explorer.Modules.Tracks.Controller
{
    public class TrackColorTemplateSettingsViewModel : ViewModelBase, IDialog
    {
        //--------------------------------------------
        // IDialog implementation
        public event EventHandler<DialogResultEventArgs> Completed;

        //--------------------------------------------
        public DialogHeaderSettings HeaderSettings { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }
        public DialogFooterSettings FooterSettings { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }

        public DelegateCommand ApplyCommand { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }
        public DelegateCommand CancelCommand { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }

        //--------------------------------------------
        string _reportName;

        //--------------------------------------------
        readonly string[] _existingTemplates;

        //--------------------------------------------
        public string TemplateName
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get { return _reportName; }
            [MethodImpl(MethodImplOptions.NoInlining)] set
            {
                _reportName = value;
                RaisePropertyChanged("TemplateName");
                // Lets the Apply button re-query CanApply after each edit.
                ApplyCommand.RaiseCanExecuteChanged();
            }
        }

        //--------------------------------------------
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TrackColorTemplateSettingsViewModel(TrackColorTemplatesSetting trackColorSettings)
        {
            // Names are copied once here, so templates added after the dialog opens are not seen
            // by the duplicate check.
            _existingTemplates = trackColorSettings.Templates.Select(t => t.Name).ToArray();

            ApplyCommand = new DelegateCommand(Apply, CanApply);
            CancelCommand = new DelegateCommand(Cancel);

            HeaderSettings = new DialogHeaderSettings(Properties.Resources.Controller_TemplateEnterName);
            FooterSettings = new DialogFooterSettings(DialogButton.CreateApplyButton(ApplyCommand), DialogButton.CreateCancelButton(CancelCommand));
        }

        //--------------------------------------------
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool CanApply()
        {
            // Reads the flag last set by the indexer, so Apply stays in whatever state the most
            // recent validation left.
            return IsValid;
        }

        //--------------------------------------------
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Apply()
        {
            // With no subscriber the dialog result is dropped; true signals that the user
            // confirmed the name.
            if (Completed != null) Completed(this, new DialogResultEventArgs(true));
        }

        //--------------------------------------------
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Cancel()
        {
            if (Completed != null) Completed(this, new DialogResultEventArgs(false));
        }

        //--------------------------------------------
        public override string this[string newTemplateName]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Null or empty property names return no error without touching IsValid.
                if (string.IsNullOrEmpty(newTemplateName)) return null;
                if (newTemplateName == "TemplateName")
                {
                    if (string.IsNullOrEmpty(_reportName))
                    {
                        IsValid = false;
                        ApplyCommand.RaiseCanExecuteChanged();
                        return Properties.Resources.Controller_TemplateEnterName;
                    }
                    // Matching is exact and case-sensitive: with an existing template named "Red",
                    // the name "red" passes and "Red" is rejected.
                    if (_existingTemplates.Contains(_reportName))
                    {
                        IsValid = false;
                        ApplyCommand.RaiseCanExecuteChanged();
                        return Properties.Resources.Controller_TemplateAlreadyExists;
                    }
                }
                // Reached for a valid TemplateName or for any other non-empty property name.
                IsValid = true;
                ApplyCommand.RaiseCanExecuteChanged();
                return null;
            }
        }
    }
}
