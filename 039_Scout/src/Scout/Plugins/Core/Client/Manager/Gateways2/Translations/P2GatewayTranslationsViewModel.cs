/*
 * Backs a tab that lists one gateway's translations and lets the user add, edit, remove, start,
 * stop and reload them. Each command action calls the shared P2GatewaysModel.Instance
 * asynchronously and sets IsBusy around the call. On a successful response it updates the local
 * GatewayTranslations collection in place rather than reloading it. Add and edit open
 * P2GatewayTranslationEditView over the gateway's terminal previews and may ask for confirmation
 * when many terminals are involved. Command availability depends on IsConnected and
 * SelectedTranslation, so both setters re-raise CanExecuteChanged for all six commands, while
 * Refresh loads the list only on its first call.
 */
namespace Scout.Plugins.Core.Client.Manager.Gateways2.Translations
{
	using Scout.Infrastructure.Client;
	using Scout.Infrastructure.Client.Commands;
	using Scout.Infrastructure.Client.Dialog;
	using Scout.Infrastructure.Client.Dialog.Message;
	using Scout.Plugins.Core.Client.Manager.Gateways2.GatewayInstance;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Threading.Tasks;

	public class P2GatewayTranslationsViewModel : ViewModelBase, IP2GatewayInstanceTabViewModel
	{
		/// <summary>
		/// Identifies the gateway for every model call that is scoped to a gateway; it is fixed at
		/// construction.
		/// </summary>
		private readonly int gatewayId;
		private bool isConnected;
		private ObservableCollection<P2GatewayTranslationInfoViewModel> gatewayTranslations;
		private P2GatewayTranslationInfoViewModel selectedTranslation;
		private DelegateCommand addTranslationCommand;
		private DelegateCommand editTranslationCommand;
		private DelegateCommand removeTranslationCommand;
		private DelegateCommand startTranslationCommand;
		private DelegateCommand stopTranslationCommand;
		private DelegateCommand refreshCommand;
		/// <summary>
		/// Guards Refresh so that the automatic initial load happens at most once per view model.
		/// </summary>
		private bool isRefreshed = false;

		public P2GatewayTranslationsViewModel(int gatewayId)
		{
			this.gatewayId = gatewayId;
			// Initialize has to run here because RaiseCanExecute dereferences every command field
			// without a null check. Setting IsConnected or SelectedTranslation before the commands
			// exist would throw.
			this.Initialize();
		}

		public bool IsConnected
		{
			get
			{
				return this.isConnected;
			}
			set
			{
				// Add, start, stop and refresh also depend on the connection, so they are
				// re-evaluated here.
				this.isConnected = value;
				this.RaisePropertyChanged(nameof(this.IsConnected));

				this.RaiseCanExecute();
			}
		}

		/// <summary>
		/// Stays null until RefreshCommandAction assigns it. The add, edit, remove, start and stop
		/// paths call Add or Remove on it, so they depend on a refresh having run first.
		/// </summary>
		public ObservableCollection<P2GatewayTranslationInfoViewModel> GatewayTranslations
		{
			get
			{
				return this.gatewayTranslations;
			}
			private set
			{
				this.gatewayTranslations = value;
				this.RaisePropertyChanged(nameof(this.GatewayTranslations));
			}
		}

		public P2GatewayTranslationInfoViewModel SelectedTranslation
		{
			get
			{
				return this.selectedTranslation;
			}
			// Edit, remove, start and stop all depend on the selection, so every assignment
			// re-evaluates the commands.
			set
			{
				this.selectedTranslation = value;
				this.RaisePropertyChanged(nameof(this.SelectedTranslation));

				this.RaiseCanExecute();
			}
		}

		/// <summary>
		/// Pairs each command's action with its can-execute predicate; the predicates read
		/// IsConnected and SelectedTranslation.
		/// </summary>
		private void Initialize()
		{
			this.AddTranslationCommand = new DelegateCommand(this.AddTranslationCommandAction, this.AddTranslationCommandCanAction);
			this.EditTranslationCommand = new DelegateCommand(this.EditTranslationCommandAction, this.EditTranslationCommandCanAction);
			this.RemoveTranslationCommand = new DelegateCommand(this.RemoveTranslationCommandAction, this.RemoveTranslationCommandCanAction);
			this.StartTranslationCommand = new DelegateCommand(this.StartTranslationCommandAction, this.StartTranslationCommandCanAction);
			this.StopTranslationCommand = new DelegateCommand(this.StopTranslationCommandAction, this.StopTranslationCommandCanAction);
			this.RefreshCommand = new DelegateCommand(this.RefreshCommandAction, this.RefreshCommandCanAction);
		}

		/// <summary>
		/// Notifies the UI to re-query all six predicates at once, whichever of them the change
		/// affected.
		/// </summary>
		private void RaiseCanExecute()
		{
			this.addTranslationCommand.RaiseCanExecuteChanged();
			this.editTranslationCommand.RaiseCanExecuteChanged();
			this.removeTranslationCommand.RaiseCanExecuteChanged();
			this.startTranslationCommand.RaiseCanExecuteChanged();
			this.stopTranslationCommand.RaiseCanExecuteChanged();
			this.refreshCommand.RaiseCanExecuteChanged();
		}

		public DelegateCommand AddTranslationCommand
		{
			get
			{
				return this.addTranslationCommand;
			}
			private set
			{
				this.addTranslationCommand = value;
			}
		}

		private bool AddTranslationCommandCanAction()
		{
			return this.IsConnected;
		}

		/// <summary>
		/// Fetches the gateway's terminal previews first, because the edit dialog offers them for
		/// assignment and the warning ratio divides by their count. A null result or a null
		/// TerminalPreviews array aborts and clears IsBusy.
		/// </summary>
		private async void AddTranslationCommandAction()
		{
			this.IsBusy = true;

			var isEditingEnded = false;

			var terminalPreviews = await P2GatewaysModel.Instance.GetGatewayTerminalPreviews(this.gatewayId)
				.ConfigureAwait(true);

			if (terminalPreviews?.TerminalPreviews == null)
			{
				this.IsBusy = false;

				return;
			}

			var viewModel = new P2GatewayTranslationEditViewModel(this.gatewayId, null, terminalPreviews.TerminalPreviews);

			var view = new P2GatewayTranslationEditView { Model = viewModel };

			// The loop shows the same view and view model again only while isEditingEnded is false
			// when ShowWindow returns. It starts true, and only a declined confirmation sets it
			// back to false.
			isEditingEnded = true;

			do
			{
				DialogHelper.ShowWindow(view, viewModel, async dialogResult =>
				{
					// A cancelled or closed dialog (a false or null result) ends editing without
					// sending anything.
					if (dialogResult != true)
					{
						this.IsBusy = false;

						isEditingEnded = true;

						return;
					}

					var translation = viewModel.GetGatewayTranslation();

					if (translation == null)
					{
						this.IsBusy = false;

						isEditingEnded = true;

						return;
					}

					// The question is skipped only when the gateway has fewer than NumberToWarn
					// terminals, at least one terminal, and an assigned share below RatioToWarn.
					// For example, 3 assigned of 10 gives 3 / 10.0 = 0.3. The double cast keeps
					// integer division from truncating this to 0. A gateway with zero terminals
					// always gets the question.
					if (terminalPreviews.TerminalPreviews.Length < TerminalsAndUnitsInvolvingOperationsConstants.NumberToWarn &&
						terminalPreviews.TerminalPreviews.Length != 0 &&
						translation.AssignedTerminals.Count / (double)terminalPreviews.TerminalPreviews.Length < TerminalsAndUnitsInvolvingOperationsConstants.RatioToWarn)
					{
						await this.AddTranslation(translation, viewModel)
							.ConfigureAwait(true);

						isEditingEnded = true;

						return;
					}

					// The confirmation text is the resource string followed by the number of
					// terminals that the new translation assigns.
					DialogHelper.ShowQuestion(
						Client.Manager.Properties.Resources.TerminalsOrUnitsInvolvingOperations_QuestionNewObjects
							+ translation.AssignedTerminals.Count,
						async isOk =>
						{
							// Declining the confirmation clears IsBusy and marks editing as not
							// ended, so the dialog can be shown again.
							if (isOk != true)
							{
								this.IsBusy = false;

								isEditingEnded = false;

								return;
							}

							await this.AddTranslation(translation, viewModel)
								.ConfigureAwait(true);

							isEditingEnded = true;
						});
				});
			} while (!isEditingEnded);
		}

		/// <summary>
		/// Sends a create request with the edited values. A null response, a false Result or a
		/// missing Id leaves the list unchanged and clears IsBusy. On success, it builds the list
		/// row locally from the server-assigned Id: not started, NotRunning, zero message counters,
		/// and protocol and channel titles taken from the edit view model's chosen types.
		/// </summary>
		private async Task AddTranslation(P2GatewayTranslationViewModel translation, P2GatewayTranslationEditViewModel viewModel)
		{
			var addTranslationRequest = new Plugins.Core.Platform2.GatewayTranslations.P2GatewayTranslationCreateRequest(
				this.gatewayId,
				translation.TranslationName,
				translation.Description,
				translation.ProtocolTypeId,
				translation.ChannelTypeId,
				translation.ProtocolConfiguration,
				translation.ChannelConfiguration,
				translation.AssignedTerminals);

			var response = await P2GatewaysModel.Instance
				.CreateTranslation(addTranslationRequest)
				.ConfigureAwait(true);

			if (response == null || !response.Result || response.Id == null)
			{
				this.IsBusy = false;

				return;
			}

			// Each display text stays empty unless both a configuration and a registered editor
			// exist for the chosen type.
			var protocolConfigurationDisplayText = string.Empty;

			var protocolConfigurationEditor = TerminalGateway.Translations.GatewayTranslationProtocolConfigurationViewController.Instance.GetConfigurationEditor(translation.ProtocolTypeId);

			if (translation.ProtocolConfiguration != null &&
				protocolConfigurationEditor != null)
			{
				protocolConfigurationDisplayText = protocolConfigurationEditor.GetConfigurationDisplayText(translation.ProtocolConfiguration);
			}

			var channelConfigurationDisplayText = string.Empty;

			var channelConfigurationEditor = TerminalGateway.Translations.GatewayTranslationChannelConfigurationViewController.Instance.GetConfigurationEditor(translation.ChannelTypeId);

			if (channelConfigurationEditor != null &&
				translation.ChannelConfiguration != null)
			{
				channelConfigurationDisplayText = channelConfigurationEditor.GetConfigurationDisplayText(translation.ChannelConfiguration);
			}

			var translationInfo = new P2GatewayTranslationInfoViewModel(
				response.Id.Value,
				translation.TranslationName,
				isStarted: false,
				protocolName: viewModel.ProtocolType.Title,
				channelName: viewModel.ChannelType.Title,
				protocolConfigurationDisplayText: protocolConfigurationDisplayText,
				channelConfigurationDisplayText: channelConfigurationDisplayText,
				translationState: Plugins.Core.Translations.GatewayTranslationState.NotRunning,
				translatedMessagesCount: 0,
				enqueuedMessagesCount: 0);

			// The new row is appended and selected, which enables edit, remove and start for it.
			this.GatewayTranslations.Add(translationInfo);
			this.SelectedTranslation = translationInfo;
			this.IsBusy = false;

			this.RaiseCanExecute();
		}

		public DelegateCommand EditTranslationCommand
		{
			get
			{
				return this.editTranslationCommand;
			}
			private set
			{
				this.editTranslationCommand = value;
			}
		}

		private bool EditTranslationCommandCanAction()
		{
			return this.SelectedTranslation != null;
		}

		/// <summary>
		/// Captures the selection up front so that the row replaced later is the one being edited,
		/// even if the selection changes while awaiting. The full translation is then loaded by id,
		/// because the list row holds only a summary.
		/// </summary>
		private async void EditTranslationCommandAction()
		{
			var selectedTranslation = this.SelectedTranslation;

			if (selectedTranslation == null)
			{
				return;
			}

			this.IsBusy = true;

			var oldTranslation = await P2GatewaysModel.Instance.GetTranslation(selectedTranslation.TranslationId)
				.ConfigureAwait(true);

			if (oldTranslation == null)
			{
				this.IsBusy = false;

				return;
			}

			var terminalPreviews = await P2GatewaysModel.Instance.GetGatewayTerminalPreviews(this.gatewayId)
				.ConfigureAwait(true);

			if (terminalPreviews?.TerminalPreviews == null)
			{
				this.IsBusy = false;

				return;
			}

			// A snapshot of the terminals assigned before editing, used to measure how many
			// terminals the edit changes.
			var initiallySelectedTerminals = new HashSet<int>(oldTranslation.AssignedTerminals);

			var viewModel = new P2GatewayTranslationEditViewModel(this.gatewayId, oldTranslation, terminalPreviews.TerminalPreviews);

			var view = new P2GatewayTranslationEditView { Model = viewModel };

			// As in the add path, the loop repeats only if a declined confirmation has left
			// isEditingEnded false by the time ShowWindow returns.
			var isEditingEnded = true;

			do
			{
				DialogHelper.ShowWindow(view, viewModel, async dialogResult =>
				{
					if (dialogResult != true)
					{
						this.IsBusy = false;

						isEditingEnded = true;

						return;
					}

					var translation = viewModel.GetGatewayTranslation();

					if (translation == null)
					{
						this.IsBusy = false;

						isEditingEnded = true;

						return;
					}

					// The change size is the symmetric difference of the old and new assignments.
					// For example, {1,2,3} edited to {2,3,4} gives removed {1} and added {4}, so 2
					// changes, and the ratio is 2 divided by the gateway's terminal count.
					var removedTerminals = new HashSet<int>(initiallySelectedTerminals);
					removedTerminals.ExceptWith(translation.AssignedTerminals);
					var addedTerminals = new HashSet<int>(translation.AssignedTerminals);
					addedTerminals.ExceptWith(initiallySelectedTerminals);

					if (terminalPreviews.TerminalPreviews.Length < TerminalsAndUnitsInvolvingOperationsConstants.NumberToWarn &&
						terminalPreviews.TerminalPreviews.Length != 0 &&
						(removedTerminals.Count + addedTerminals.Count) / (double)terminalPreviews.TerminalPreviews.Length < TerminalsAndUnitsInvolvingOperationsConstants.RatioToWarn)
					{
						isEditingEnded = true;

						await this.EditTranslation(oldTranslation, translation, viewModel, selectedTranslation)
							.ConfigureAwait(true);

						return;
					}

					// The confirmation shows the added and removed counts on two separate lines.
					DialogHelper.ShowQuestion(
						Client.Manager.Properties.Resources.TerminalsOrUnitsInvolvingOperations_QuestionNewObjects
							+ addedTerminals.Count + "\r\n"
							+ Client.Manager.Properties.Resources.TerminalsOrUnitsInvolvingOperations_QuestionRemovedObjects
							+ removedTerminals.Count,
						async isOk =>
						{
							// Declining clears IsBusy and leaves editing open; no update request
							// is sent.
							if (isOk != true)
							{
								isEditingEnded = false;

								this.IsBusy = false;

								return;
							}

							isEditingEnded = true;

							await this.EditTranslation(oldTranslation, translation, viewModel, selectedTranslation)
								.ConfigureAwait(true);
						});
				});
			} while (!isEditingEnded);
		}

		/// <summary>
		/// Sends an update keyed by the original translation id. Failure leaves the row untouched.
		/// On success, the captured row is replaced by a rebuilt one that keeps the old message
		/// counters but is marked not started and NotRunning.
		/// </summary>
		private async Task EditTranslation(P2GatewayTranslationViewModel oldTranslation, P2GatewayTranslationViewModel translation, P2GatewayTranslationEditViewModel viewModel, P2GatewayTranslationInfoViewModel selectedTranslation)
		{
			var editTranslationRequest = new Plugins.Core.Platform2.GatewayTranslations.P2GatewayTranslationUpdateRequest(
				oldTranslation.TranslationId,
				translation.TranslationName,
				translation.Description,
				translation.ProtocolTypeId,
				translation.ChannelTypeId,
				translation.ProtocolConfiguration,
				translation.ChannelConfiguration,
				translation.AssignedTerminals);

			var response = await P2GatewaysModel.Instance
				.UpdateTranslation(editTranslationRequest)
				.ConfigureAwait(true);

			if (response == null || !response.Result)
			{
				this.IsBusy = false;

				return;
			}

			var protocolConfigurationDisplayText = string.Empty;

			var protocolConfigurationEditor = TerminalGateway.Translations.GatewayTranslationProtocolConfigurationViewController.Instance
				.GetConfigurationEditor(translation.ProtocolTypeId);

			if (translation.ProtocolConfiguration != null &&
				protocolConfigurationEditor != null)
			{
				protocolConfigurationDisplayText = protocolConfigurationEditor.GetConfigurationDisplayText(translation.ProtocolConfiguration);
			}

			var channelConfigurationDisplayText = string.Empty;

			var channelConfigurationEditor = TerminalGateway.Translations.GatewayTranslationChannelConfigurationViewController.Instance
				.GetConfigurationEditor(translation.ChannelTypeId);

			if (channelConfigurationEditor != null &&
				translation.ChannelConfiguration != null)
			{
				channelConfigurationDisplayText = channelConfigurationEditor.GetConfigurationDisplayText(translation.ChannelConfiguration);
			}

			var translationInfo = new P2GatewayTranslationInfoViewModel(
				oldTranslation.TranslationId,
				translation.TranslationName,
				isStarted: false,
				protocolName: viewModel.ProtocolType.Title,
				channelName: viewModel.ChannelType.Title,
				protocolConfigurationDisplayText: protocolConfigurationDisplayText,
				channelConfigurationDisplayText: channelConfigurationDisplayText,
				translationState: Plugins.Core.Translations.GatewayTranslationState.NotRunning,
				translatedMessagesCount: selectedTranslation.TranslatedMessagesCount,
				enqueuedMessagesCount: selectedTranslation.EnqueuedMessagesCount);

			// Remove followed by Add moves the edited row to the end of the collection. The new
			// instance is then selected so that commands track it.
			this.GatewayTranslations.Remove(selectedTranslation);
			this.GatewayTranslations.Add(translationInfo);
			this.SelectedTranslation = translationInfo;
			this.IsBusy = false;

			this.RaiseCanExecute();
		}

		public DelegateCommand RemoveTranslationCommand
		{
			get
			{
				return this.removeTranslationCommand;
			}
			private set
			{
				this.removeTranslationCommand = value;
			}
		}

		private bool RemoveTranslationCommandCanAction()
		{
			return this.SelectedTranslation != null;
		}

		/// <summary>
		/// Asks for Yes/No confirmation first; only an explicit positive answer sends the delete.
		/// The row captured before the question is the one removed, and only after the server
		/// reports success.
		/// </summary>
		private void RemoveTranslationCommandAction()
		{
			var selectedTranslation = this.SelectedTranslation;

			if (selectedTranslation == null)
			{
				return;
			}

			DialogHelper.ShowQuestion(
				Infrastructure.Client.Properties.Resources.DeleteConfirmationText,
				async answerIsPositive =>
				{
					if (answerIsPositive != true)
					{
						return;
					}

					this.IsBusy = true;

					var translationId = selectedTranslation.TranslationId;

					var response = await P2GatewaysModel.Instance
						.DeleteTranslation(translationId)
						.ConfigureAwait(true);

					if (response == null || !response.Result)
					{
						this.IsBusy = false;

						return;
					}

					this.GatewayTranslations.Remove(selectedTranslation);
					this.IsBusy = false;

					this.RaiseCanExecute();
				},
				MessageButtons.YesNo,
				Infrastructure.Client.Properties.Resources.DeleteConfirmationTitle);
		}

		public DelegateCommand StartTranslationCommand
		{
			get
			{
				return this.startTranslationCommand;
			}
			private set
			{
				this.startTranslationCommand = value;
			}
		}

		public DelegateCommand StopTranslationCommand
		{
			get
			{
				return this.stopTranslationCommand;
			}
			private set
			{
				this.stopTranslationCommand = value;
			}
		}

		/// <summary>
		/// Start and stop are mutually exclusive on IsStarted, and both require a selection and a
		/// live connection.
		/// </summary>
		private bool StartTranslationCommandCanAction()
		{
			var selectedTranslation = this.SelectedTranslation;

			return selectedTranslation != null &&
				   this.IsConnected &&
				   selectedTranslation.IsStarted == false;
		}

		private bool StopTranslationCommandCanAction()
		{
			var selectedTranslation = this.SelectedTranslation;

			return selectedTranslation != null &&
				   this.IsConnected &&
				   selectedTranslation.IsStarted == true;
		}

		/// <summary>
		/// On success, the row is replaced with a copy marked as started, carrying over its texts
		/// and counters. The copy is appended at the end and is not selected. A failed or null
		/// response leaves the row as it was.
		/// </summary>
		private async void StartTranslationCommandAction()
		{
			var selectedTranslation = this.SelectedTranslation;

			if (selectedTranslation == null)
			{
				return;
			}

			this.IsBusy = true;

			var response = await P2GatewaysModel.Instance
				.StartTranslation(selectedTranslation.TranslationId)
				.ConfigureAwait(true);

			if (response == null || !response.Result)
			{
				this.IsBusy = false;

				return;
			}

			var translationInfo = new P2GatewayTranslationInfoViewModel(
				selectedTranslation.TranslationId,
				selectedTranslation.Name,
				isStarted: true,
				selectedTranslation.ProtocolName,
				selectedTranslation.ChannelName,
				selectedTranslation.ProtocolConfigurationDisplayText,
				selectedTranslation.ChannelConfigurationDisplayText,
				translationState: Plugins.Core.Translations.GatewayTranslationState.NotRunning,
				selectedTranslation.TranslatedMessagesCount,
				selectedTranslation.EnqueuedMessagesCount);

			this.GatewayTranslations.Remove(selectedTranslation);
			this.GatewayTranslations.Add(translationInfo);
			this.IsBusy = false;
			this.RaiseCanExecute();
		}

		/// <summary>
		/// Sends a stop request for the selected translation. On success, the row is replaced with
		/// an appended copy marked as not started, keeping its texts and counters.
		/// </summary>
		private async void StopTranslationCommandAction()
		{
			var selectedTranslation = this.SelectedTranslation;

			if (selectedTranslation == null)
			{
				return;
			}

			var response = await P2GatewaysModel.Instance
				.StopTranslation(selectedTranslation.TranslationId)
				.ConfigureAwait(true);

			if (response == null || !response.Result)
			{
				this.IsBusy = false;

				return;
			}

			var translationInfo = new P2GatewayTranslationInfoViewModel(
				selectedTranslation.TranslationId,
				selectedTranslation.Name,
				isStarted: false,
				selectedTranslation.ProtocolName,
				selectedTranslation.ChannelName,
				selectedTranslation.ProtocolConfigurationDisplayText,
				selectedTranslation.ChannelConfigurationDisplayText,
				translationState: Plugins.Core.Translations.GatewayTranslationState.NotRunning,
				selectedTranslation.TranslatedMessagesCount,
				selectedTranslation.EnqueuedMessagesCount);

			this.GatewayTranslations.Remove(selectedTranslation);
			this.GatewayTranslations.Add(translationInfo);
			this.IsBusy = false;

			this.RaiseCanExecute();
		}
		public DelegateCommand RefreshCommand
		{
			get
			{
				return this.refreshCommand;
			}
			private set
			{
				this.refreshCommand = value;
			}
		}

		private bool RefreshCommandCanAction()
		{
			return this.IsConnected;
		}

		/// <summary>
		/// The selected id is read before the await so that the selection can be restored by id
		/// onto the freshly loaded objects. If that id is no longer returned, the selection becomes
		/// null.
		/// </summary>
		private async void RefreshCommandAction()
		{
			this.IsBusy = true;

            P2GatewayTranslationInfoViewModel selectedTranslation = null;

			var selectedTranslationId = this.SelectedTranslation?.TranslationId;

			var gatewayTranslations = await P2GatewaysModel.Instance.GetGatewayTranslationsInfo(this.gatewayId)
				.ConfigureAwait(true);

			// A null result empties the list instead of keeping stale rows.
			if (gatewayTranslations == null)
			{
				this.GatewayTranslations = new ObservableCollection<P2GatewayTranslationInfoViewModel>();

				this.IsBusy = false;

				return;
			}

			var translations = new ObservableCollection<P2GatewayTranslationInfoViewModel>();

			foreach (var translationInfo in gatewayTranslations)
			{
				// Null entries in the result are skipped, so they never appear in the list.
				if (translationInfo == null)
				{
					continue;
				}

				translations.Add(translationInfo);

				if (selectedTranslationId != null &&
					selectedTranslationId.Value == translationInfo.TranslationId)
				{
					selectedTranslation = translationInfo;
				}
			}

			// The collection is replaced as a whole, raising one property change, and then the
			// matching row is selected, which also re-evaluates the commands.
			this.GatewayTranslations = translations;
			this.SelectedTranslation = selectedTranslation;
			this.IsBusy = false;
		}

		public bool IsRefreshed
		{
			get { return this.isRefreshed; }
			private set
			{
				this.isRefreshed = value;
			}
		}

		/// <summary>
		/// Performs the initial load on the first call only; later reloads go through
		/// RefreshCommand. RefreshCommandAction is async void and returns at its first incomplete
		/// await, so IsRefreshed can become true before the list arrives. A load that returned null
		/// still counts as done.
		/// </summary>
		public void Refresh()
		{
			if (this.IsRefreshed)
			{
				return;
			}

			this.RefreshCommandAction();

			this.IsRefreshed = true;
		}
	}
}
