/*
 * Edits how a trigger's commands are chosen, as one of three modes: disabled, taken from a named
 * template, or given as command text. The mode setters keep the two stored flags consistent, and
 * each change re-runs validation. GetCommandsCondition packs the current state into a new
 * condition.
 */
#region

using System;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Notifications.Client.Triggers;

#endregion

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.Commands
{
    public class CoreNotificationTriggerCommandsViewModel : ViewModelBase, INotificationTriggerViewPage
    {
        private bool _isCommandsDisabled;
        private bool _isCommandsFromTemplate;
        private string _commandText;
        private string _templateName;

		public CoreNotificationTriggerCommandsViewModel(CoreNotificationTriggerCommandsCondition initialCondition)
        {
            // A null condition starts in disabled mode with no text and no template name.
            if (initialCondition == null)
            {
				_isCommandsDisabled = true;
                return;
            }

            // The fields are set directly, so Validate does not run here, and IsValid stays as the
            // base class sets it until a property changes.
            _isCommandsDisabled = initialCondition.IsCommandsConditionDisabled;
            _isCommandsFromTemplate = initialCondition.IsCommandsFromTemplate;
            _commandText = initialCondition.CommandText;
            _templateName = initialCondition.TemplateName;
        }

		public bool IsCommandsDisabled
		{
			get { return _isCommandsDisabled; }
			set
			{
				if (value == _isCommandsDisabled)
				{
					return;
				}

				_isCommandsDisabled = value;
                // Disabling clears the template flag, so enabling again later lands in text mode.
                if (value)
                {
					_isCommandsFromTemplate = false;
                }

				Validate();
			}
		}

        public bool IsCommandsFromTemplate
        {
            get { return _isCommandsFromTemplate; }
            set
            {
                if (value == _isCommandsFromTemplate)
                {
                    return;
                }

                _isCommandsFromTemplate = value;
                // Choosing template mode leaves disabled mode. Clearing it while enabled leaves
                // text mode.
                if (value)
                {
                    _isCommandsDisabled = false;
                }

                Validate();
            }
        }

        public bool IsCommandsFromText
		{
			// Text mode has no field of its own; it is the case where neither flag is set.
			get { return (!_isCommandsDisabled && !_isCommandsFromTemplate); }
            set
            {
                // Setting true clears both flags. Setting false picks template mode when enabled
                // and keeps disabled mode otherwise. The template flag is computed before the
                // disabled flag changes.
                _isCommandsFromTemplate = !value && !_isCommandsDisabled;
                if (value)
                {
                    _isCommandsDisabled = false;
                }

                Validate();
            }
		}

        public string CommandText
        {
            get { return _commandText; }
            set
            {
                if (value == _commandText)
                {
                    return;
                }

                _commandText = value;
                Validate();
            }
        }

        public string TemplateName
        {
            get { return _templateName; }
            set
            {
                if (value == _templateName)
                {
                    return;
                }

                _templateName = value;
                Validate();
            }
        }

        public void Init()
        {
        }

		public CoreNotificationTriggerCommandsCondition GetCommandsCondition()
        {
			return new CoreNotificationTriggerCommandsCondition(IsCommandsDisabled, IsCommandsFromTemplate, CommandText, TemplateName);
        }

        private void Validate()
        {
			// Disabled mode is valid whatever the text or name.
			if (_isCommandsDisabled)
            {
				IsValid = true;
                return;
            }

            // Only the field of the active mode is checked, and blank counts as missing, so
            // command text "   " in text mode is invalid.
            IsValid = _isCommandsFromTemplate ? !string.IsNullOrWhiteSpace(_templateName) : !string.IsNullOrWhiteSpace(_commandText);
        }

        /// <summary>
        /// These explicit members forward to the ViewModelBase members of the same names.
        /// </summary>
        string INotificationTriggerViewPage.ValidationText
        {
            get { return ValidationText; }
        }

        event EventHandler INotificationTriggerViewPage.IsValidChanged
        {
            add { IsValidChanged += value; }
            remove { IsValidChanged -= value; }
        }

        event EventHandler INotificationTriggerViewPage.ValidationTextChanged
        {
            add { ValidationTextChanged += value; }
            remove { ValidationTextChanged -= value; }
        }

        event EventHandler INotificationTriggerViewPage.IsBusyChanged
        {
            add { IsBusyChanged += value; }
            remove { IsBusyChanged -= value; }
        }

        event EventHandler INotificationTriggerViewPage.Changed
        {
            add { Changed += value; }
            remove { Changed -= value; }
        }
    }
}
