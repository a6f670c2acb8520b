/*
 * Runs the final step of the terminal-profile download wizard: it sends the chosen profile to the
 * selected terminals in the background and reports the outcome through bindable Header, Comment,
 * RetryButtonVisibility, IsValid and IsBusy values. OnInit and RetryCommand both go through Init,
 * which resets the display and queues Update_StartNew on the task pool. Update_StartNew asks
 * UnitsModel for the update and passes GetUpdateResult as the callback that turns the reply's
 * success and failure serial lists into text. Cancel and each run share one cancellation source,
 * and ApplyPageChanges stores the selection back into the shared WizardContext.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.TerminalProfiles;

namespace Scout.Plugins.Core.Client.Manager.Terminals.DownloadTerminalsProfilesWizard
{
  public class FinishPageViewModel : WizardPageViewModelBase
  {
    private readonly WizardContext setupContext;
    /// <summary>
    /// One source serves every run, so once Cancel has fired, a later StartNew with its token, such
    /// as from Retry, is cancelled before it starts and its body never runs.
    /// </summary>
    readonly CancellationTokenSource cancelationSource;
    private string header;
    private string comment;
    private Visibility retryButtonVisibility;

    private DelegateCommand retryCommand;

    public FinishPageViewModel(WizardContext context)
    {
      // The header starts at the saving format with a count of 0.
      header = string.Format(Resources.FinishPageViewModel_SavingHeaderFormat, 0);
      comment = Resources.FinishPageViewModel_PrepairingComment;
      retryButtonVisibility = Visibility.Hidden;
      setupContext = context;
      cancelationSource = new CancellationTokenSource();
      // Retry runs the same Init path as the first load, and its can-execute delegate is always
      // true.
      RetryCommand = new DelegateCommand(Init, () => true);
    }

    public string Header
    {
      get { return header; }
      set
      {
        if (header == value)
          return;
        header = value;
        RaisePropertyChanged("Header");
      }
    }

    public string Comment
    {
      get { return comment; }
      set
      {
        if (comment == value)
          return;
        comment = value;
        RaisePropertyChanged("Comment");
      }
    }

    public Visibility RetryButtonVisibility
    {
      get { return retryButtonVisibility; }
      set
      {
        if (retryButtonVisibility == value)
          return;
        retryButtonVisibility = value;
        RaisePropertyChanged("RetryButtonVisibility");
      }
    }

    public DelegateCommand RetryCommand
    {
      get { return retryCommand; }
      private set
      {
        retryCommand = value;
      }
    }

    public sealed override void OnInit()
    {
      Init();
      // IsValid is set after Init has queued the background work, which later sets IsValid itself.
      IsValid = false;
    }

    public bool Validate()
    {
      return IsValid;
    }

    public override bool ApplyPageChanges()
    {
      // The current selection is copied into a new array, so later edits to SelectedTerminalIds do
      // not change the stored initial ids.
      setupContext.InitiallySelectedTerminalIds = setupContext.SelectedTerminalIds.ToArray();
      return IsValid;
    }

    public override void Cancel()
    {
      cancelationSource.Cancel();
    }



    private void Init()
    {
      IsBusy = true;
      RetryButtonVisibility = Visibility.Hidden;
      Header = string.Format(Resources.FinishPageViewModel_SavingHeaderFormat, 0);
      Comment = Resources.FinishPageViewModel_PrepairingComment;
      IsBusy = true;
      RetryButtonVisibility = Visibility.Hidden;
      Header = string.Format(Resources.FinishPageViewModel_SavingHeaderFormat, 0);
      Comment = Resources.FinishPageViewModel_PrepairingComment;
      // The token is checked only when the task is scheduled; it does not stop Update_StartNew
      // once it is running.
      Task.Factory.StartNew(Update_StartNew, cancelationSource.Token);
    }

    private void GetUpdateResult(UpdateTerminalsProfileResponse response)
    {
      // A reply with no failures and a non-null success list counts as full success, even if that
      // list is empty.
      if ((response.FailureTerminalsSerialIds == null || response.FailureTerminalsSerialIds.Length == 0))
      {
        if (response.SuccessTerminalsSerialIds != null)
        {
          IsValid = true;
          Header = Resources.FinishPageViewModel_UploadProfileSuccess;

          var sucessKeys = new System.Text.StringBuilder("");
          // Each id is followed by ", ", so ids 5 and 7 give "5, 7, ".
          foreach (var key in response.SuccessTerminalsSerialIds)
          {
            sucessKeys.Append(key);
            sucessKeys.Append(", ");
          }

          Comment = string.Format(
            Resources.FinishPageViewModel_GetUpdateResult_SuccesTerminalProfileComment + ":" +
            Environment.NewLine +
            sucessKeys);

          IsBusy = false;
          return;
        }
      }

      // Reached when failures exist or both lists are null; with no successes, the whole update
      // counts as failed.
      if (response.SuccessTerminalsSerialIds == null || response.SuccessTerminalsSerialIds.Length == 0)
      {
        IsValid = false;
        Header = Resources.FinishPageViewModel_PrepairingErrorHeader;

        Comment = string.Format(Resources.FinishPageViewModel_GetUpdateResult_FailureResultStringNoOne);
        
        IsBusy = false;
        return;
      }

      // Mixed result: only Comment and IsBusy change here, so Header and IsValid keep their
      // earlier values.
      var sucessKey = new System.Text.StringBuilder("");
      foreach (var key in response.SuccessTerminalsSerialIds)
      {
        sucessKey.Append(key);
        sucessKey.Append(", ");
      }
      var failKeys = new System.Text.StringBuilder("");


      if (response.FailureTerminalsSerialIds != null)
      {
        foreach (var key in response.FailureTerminalsSerialIds)
        {
          failKeys.Append(key);
          failKeys.Append(", ");
        }
      }

      // Mixed result: the success label with its ids, then on a new line the failure label with
      // its ids.
      Comment = string.Format("{0}{1}{2}{3}{4}",
        Resources.FinishPageViewModel_GetUpdateResult_SuccessResultString,
        sucessKey,
        Environment.NewLine,
        Resources.FinishPageViewModel_GetUpdateResult_FailureResultString,
        failKeys);
      IsBusy = false;
    }

    private void Update_StartNew()
    {
      try
      {
        // GetUpdateResult receives the per-terminal outcome; the lines after this call run once
        // the request returns.
        UnitsModel.Instance.RequestUpdateTerminalProfilesFor(setupContext.Profile, setupContext.SelectedTerminalIds, GetUpdateResult);
        IsValid = true;
        Header = Resources.FinishPageViewModel_SuccessHeader;
        Comment = Resources.FinishPageViewModel_SuccessComment;
      }
      catch (ScoutException ex)
      {
        // A ScoutException shows the Retry button.
        IsValid = false;
        RetryButtonVisibility = Visibility.Visible;

        Header = Resources.FinishPageViewModel_PrepairingErrorHeader;
        Comment = Resources.FinishPageViewModel_PrepairingErrorComment;
        LogManager.ExceptionLog.ErrorException(ex);
      }
      catch (Exception ex)
      {
        IsValid = false;
        // Any other exception collapses the Retry button, so no retry is offered.
        RetryButtonVisibility = Visibility.Collapsed;

        Header = Resources.FinishPageViewModel_PrepairingErrorHeader;
        Comment = Resources.FinishPageViewModel_ErrorComment;
        LogManager.ExceptionLog.ErrorException(ex);
      }
      finally
      {
        // IsBusy is cleared whether the request succeeded or threw.
        IsBusy = false;
      }
    }
  }
}
