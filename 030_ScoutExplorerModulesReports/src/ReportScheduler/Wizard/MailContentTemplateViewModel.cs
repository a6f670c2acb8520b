/*
 * Wraps one SchedulerMailContentTemplate as an editable row for the mail settings page. The
 * constructor copies the template's fields, and GetTemplateFromViewModel builds a new template
 * from the current values. Id never changes after construction, and IsStandard is set only there.
 */
using System;
using Scout.Explorer.Modules.Reports.SchedulerMailContentSettings;
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    public sealed class MailContentTemplateViewModel : ViewModelBase
    {
        #region Private Fields

        private readonly Guid _id;
        private bool _isDefault;
        private bool _isStandard;

        private string _customMailBody;
        private bool _useCustomMailBody;
        private string _name;

        #endregion Private Fields

        #region Public Constructors

        public MailContentTemplateViewModel(SchedulerMailContentTemplate template, bool isDefault, bool isStandardTemplate = false)
        {
            IsStandard = isStandardTemplate;
            IsDefault = isDefault;
            UseCustomMailBody = template.UseCustomMailBody;

            // The custom body is copied only when it is used; otherwise CustomMailBody stays null.
            if (UseCustomMailBody)
                CustomMailBody = template.CustomMailBody;
            Name = template.Name;
            _id = template.Id;
        }

        #endregion Public Constructors

        #region Public Properties

        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                // No change notice is raised here, so views learn of default changes only through
                // notices raised by the page that owns the list.
                _isDefault = value;
            }
        }

        public bool IsStandard
        {
           get { return _isStandard; }
           private set {
               _isStandard = value; 
           }
        }

        public string CustomMailBody
        {
            get { return _customMailBody; }
            set
            {
                _customMailBody = value;
                RaisePropertyChanged(nameof(CustomMailBody));
            }
        }

        public bool UseCustomMailBody
        {
            get { return _useCustomMailBody; }
            set { _useCustomMailBody = value;
                RaisePropertyChanged(nameof(UseCustomMailBody));
            }
        }

        public Guid Id => _id;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        #endregion Public Properties

        #region Public methods

        public SchedulerMailContentTemplate GetTemplateFromViewModel()
        {
            // A body held while UseCustomMailBody is false is dropped: with the flag false and
            // CustomMailBody "Hi", the new template gets a null body.
            var customMailBody = UseCustomMailBody ? CustomMailBody : null;
            return new SchedulerMailContentTemplate(Id, Name, UseCustomMailBody, customMailBody);
        }

        #endregion Public methods
    }
}
