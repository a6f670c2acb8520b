using System;
using System.Linq;
using System.Threading.Tasks;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Terminals;
using Scout.Plugins.Core.Terminals;

namespace Scout.Plugins.Core.Client.Manager.Terminals.EditManyWizard
{
    /// <summary>
    /// Last page of the terminal mass edit wizard: writes the chosen config access to the chosen
    /// terminals and shows the outcome.
    /// </summary>
    public class FinishPageViewModel : WizardPageViewModelBase
    {
        private readonly TerminalsMassEditWizardContext _context;
        private string _header;
        private string _comment;

        public FinishPageViewModel(TerminalsMassEditWizardContext context)
        {
            _context = context;
        }

        public string Header
        {
            get { return _header; }
            set
            {
                _header = value;
                RaisePropertyChanged("Header");
            }
        }

        public string Comment
        {
            get { return _comment; }
            set
            {
                _comment = value;
                RaisePropertyChanged("Comment");
            }
        }

        public override void OnInit()
        {
            IsValid = false;
            IsBusy = true;
            Header = Resources.FinishPageViewModel_SavingHeader;
            Comment = Resources.FinishPageViewModel_PrepairingComment;

            var accessType = _context.SelectedConfigAccess;
            // NotChange keeps each terminal's own access, so there is nothing to send.
            if (accessType == TerminalConfigAccessType.NotChange)
            {
                ShowResult(true);
                return;
            }

            var request = new TerminalConfigAccessCollection
            {
                TerminalConfigAccessDtos = _context.GetSelectedTerminals()
                    .Select(item => new TerminalConfigAccessDto(item.TerminalId, accessType))
                    .ToArray()
            };

            var task = TerminalsModel.Instance.RequestSaveConfigAccessProfiles(request);
            task.ContinueWithUi(() =>
            {
                if (task.IsFaulted)
                {
                    LogManager.ExceptionLog.ErrorException(task.Exception);
                }

                ShowResult(task.Status == TaskStatus.RanToCompletion && task.Result != null && task.Result.Result);
            });
        }

        private void ShowResult(bool success)
        {
            Header = success ? Resources.FinishPageViewModel_SuccessHeader : Resources.FinishPageViewModel_PrepairingErrorHeader;
            Comment = success ? Resources.FinishPageViewModel_SuccessComment : Resources.FinishPageViewModel_ErrorComment;
            IsBusy = false;
            IsValid = success;
        }
    }
}
