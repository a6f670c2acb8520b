/*
 * Drives the last page of a scope-assignment wizard. OnInit and the retry command both call
 * InitPage, which resets the status text and starts AssignScopes on a background task.
 * AssignScopes applies one assignment to each selected terminal and updates a percentage header as
 * it goes. On success it sets IsValid, so IsCompleted and ApplyPageChanges return true. On failure
 * it shows an error and logs it; the retry button is shown only for ScoutException. Cancel signals
 * the token that InitPage passes to StartNew.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Terminals;
using Scout.Plugins.Core.Scopes;
using ScopesWizardState;

namespace FinishPageViewModels
{
	internal sealed class FinishPageViewModel2 : WizardPageViewModelBase
	{
		#region Fields

		private readonly ScopesAssignmentState _scopesAssignmentState;
		private readonly CancellationTokenSource _cancellationTokenSourcePrepair = new CancellationTokenSource();

		private string _header;
		private string _comment;
		private Visibility _retryButtonVisibility;

		#endregion

		#region Constructors

		public FinishPageViewModel2(ScopesAssignmentState model)
		{
			// The header starts at 0 percent, the same text InitPage shows again before each run.
			_header = string.Format(Resources.FinishPageViewModel_SavingHeaderFormat, 0);
			_comment = Resources.FinishPageViewModel_PrepairingComment;
			_retryButtonVisibility = Visibility.Hidden;
			_scopesAssignmentState = model;
			// Retry reruns the whole assignment from the first terminal, and the command is always
			// enabled.
			RetryCommand = new DelegateCommand(InitPage, () => true);
		}

		#endregion

		#region Properties

		public string Header
		{
			get { return _header; }
			set
			{
				if (_header == value)
					return;
				_header = value;
				RaisePropertyChanged("Header");
			}
		}
		public string Comment
		{
			get { return _comment; }
			set
			{
				if (_comment == value)
					return;
				_comment = value;
				RaisePropertyChanged("Comment");
			}
		}
		public Visibility RetryButtonVisibility
		{
			get { return _retryButtonVisibility; }
			set
			{
				if (_retryButtonVisibility == value)
					return;
				_retryButtonVisibility = value;
				RaisePropertyChanged("RetryButtonVisibility");
			}
		}

		public DelegateCommand RetryCommand { get; private set; }

		#endregion

		#region Public methods

		public override sealed void OnInit()
		{
			// IsValid is cleared first, so the wizard cannot finish until a background run
			// succeeds.
			IsValid = false;
			InitPage();
		}

		public bool IsCompleted()
		{
			return IsValid;
		}

		public override bool ApplyPageChanges()
		{
			return IsValid;
		}

		public override void Cancel()
		{
			_cancellationTokenSourcePrepair.Cancel();
		}

		#endregion

		#region Utilities

		private void InitPage()
		{
			// The page is marked busy before the task starts. The finally block in AssignScopes
			// clears it again.
			IsBusy = true;
			RetryButtonVisibility = Visibility.Hidden;
			Header = string.Format(Resources.FinishPageViewModel_SavingHeaderFormat, 0);
			Comment = Resources.FinishPageViewModel_PrepairingComment;
			// AssignScopes runs off the UI thread, and it sets the bound properties from there.
			Task.Factory.StartNew(AssignScopes, _cancellationTokenSourcePrepair.Token);
		}
		private void AssignScopes()
		{
			try
			{
				var current = 0;
				// Progress is current*100/total in integer math. For 3 terminals the header shows
				// 33, 66 and then 100. If there are no terminals, the loop body never runs, so
				// there is no division by zero.
				var total = _scopesAssignmentState.GetSelectedUnitIds().Count;
				foreach (int terminalId in _scopesAssignmentState.GetSelectedUnitIds())
				{
					// Each terminal gets the same assigned and unassigned scope ids from the
					// shared wizard state.
					var assignment = new ObjectScopesAssignment(terminalId, _scopesAssignmentState.GetAssignment().AssignedScopeIds,
						_scopesAssignmentState.GetAssignment().UnassignedScopeIds);
					TerminalsModel.Instance.AssignScopes(assignment);
					current++;
					Header = string.Format(Resources.FinishPageViewModel_SavingHeaderFormat, current*100/total);
				}
				IsValid = true;
				Header = Resources.FinishPageViewModel_SuccessHeader;
				Comment = Resources.FinishPageViewModel_SuccessComment;
			}
			catch (ScoutException err)
			{
				IsValid = false;
				RetryButtonVisibility = Visibility.Visible;
				Header = Resources.FinishPageViewModel_PrepairingErrorHeader;
				Comment = Resources.FinishPageViewModel_PrepairingErrorComment;
				LogManager.ExceptionLog.ErrorException(err);
			}
			catch (Exception err)
			{
				IsValid = false;
				RetryButtonVisibility = Visibility.Collapsed;
				Header = Resources.FinishPageViewModel_PrepairingErrorHeader;
				Comment = Resources.FinishPageViewModel_ErrorComment;
				LogManager.ExceptionLog.ErrorException(err);
			}
			finally
			{
				// Whatever the outcome, the busy flag is cleared.
				IsBusy = false;
			}
		}

		#endregion
	}
}
