/*
 * View model for one terminal gateway: it lists the gateway's assigned terminals with online
 * sensor data, and lets the user add, edit, remove, start and stop the gateway's ports and
 * translations through dialogs and requests to TerminalGatewaysModel.Instance. Each successful
 * request marks the affected item with a pending status (Added, Edited, Deleted, Starting or
 * Stopping) and the returned task id, then calls OnRefreshCommandUpdated. That method fetches the
 * gateway state and, on background tasks, merges the server's items with the pending local ones,
 * keeping a pending item until its task reports Completed or Failed. Refresh reloads terminals
 * first when IsOnlineDataSelected is set, then runs the same merge. Commands need a live
 * connection, and most also need a selected item in Real status; their enabled state is
 * re-evaluated after selection, connection and request changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations;
using Scout.Plugins.Core.Client.Manager.Gateways.Model;
using Scout.Plugins.Core.Client.OnlineData;
using Scout.Plugins.Core.Client.TerminalGateway.Translations;
using Scout.Plugins.Core.CoreDataProviders;
using Scout.Plugins.Core.CoreProtocols;
using Scout.Plugins.Core.CoreTranslations;
using Scout.Plugins.Core.OnlineData;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.TerminalGateway;
using Scout.Plugins.Core.TerminalGateway.Ports;
using Scout.Plugins.Core.TerminalGateway.Tasks;
using Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks.Ports;
using Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks.Translations;
using Scout.Plugins.Core.Translations;
using Scout.Plugins.Core.Devices.DataProviders;
using Scout.Plugins.Core.Devices.Protocols;
using InfrastructureResources = Scout.Infrastructure.Client.Properties.Resources;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance
{
	/// <summary>
	/// IsBusy and RaisePropertyChanged are not declared here and come from ViewModelBase; every
	/// request path below sets IsBusy before calling the model and clears it in its callback or
	/// catch block.
	/// </summary>
	public class TerminalsGatewayInstanceViewModel : ViewModelBase
	{
		/// <summary>
		/// Takes the gateway snapshot and the initial connection flag; the constructor loads no
		/// data, so terminals, ports and translations stay empty until Refresh runs or IsConnected
		/// is set to true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TerminalsGatewayInstanceViewModel(GatewayInfoDto state, bool isConnected)
		{
			// Must run before any selection or IsConnected change, because those setters call
			// RefreshEditCommands, which dereferences every command created here.
			InitializeComponent();

			this.GatewayPorts = new ObservableCollection<GatewayPortViewModel>();
			this.GatewayTranslations = new ObservableCollection<GatewayTranslationViewModel>();
			this.Terminals = new ObservableCollection<GatewayTerminalViewModel>();

			// Defaults Refresh to the branch that also reloads terminals and their online data
			// before the port and translation merge.
			IsOnlineDataSelected = true;

			this.State = state;

			// Assigned to the field rather than through IsConnected, so construction neither
			// raises notifications nor triggers RefreshCommand.
			isOnline = isConnected;
		}

		/// <summary>
		/// The private setter raises no notification; OnRefreshCommandUpdated calls
		/// RaiseEditPropertiesChanged itself after replacing the snapshot, which refreshes the
		/// values derived from it.
		/// </summary>
		public GatewayInfoDto State
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.state; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { this.state = value; }
		}


		#region Terminals

		/// <summary>
		/// An auto-property with no notification in its setter; StartProgressUpdate replaces the
		/// whole collection and raises PropertyChanged for it explicitly.
		/// </summary>
		public ObservableCollection<GatewayTerminalViewModel> Terminals
		{
			get;
			set;
		}

		/// <summary>
		/// Raises a notification on every assignment, even when the same terminal is assigned
		/// again; StartProgressUpdate uses this to re-select a terminal after rebuilding the list.
		/// </summary>
		public GatewayTerminalViewModel SelectedTerminal
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.selectedTerminal; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.selectedTerminal = value;
				RaisePropertyChanged(nameof(this.SelectedTerminal));
			}
		}



		#endregion


		#region GatewayPorts

		/// <summary>
		/// Chooses the Refresh path: true reloads terminals and online data before merging ports
		/// and translations, false runs only the merge.
		/// </summary>
		public bool IsOnlineDataSelected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.isOnlineDataSelected; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isOnlineDataSelected = value;
				RaisePropertyChanged(nameof(this.IsOnlineDataSelected));
			}
		}

		/// <summary>
		/// Replaced wholesale by the port merge rather than edited in place, except that
		/// AddPortCommandExecute appends the newly created port directly.
		/// </summary>
		public ObservableCollection<GatewayPortViewModel> GatewayPorts
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.gatewayPorts; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				this.gatewayPorts = value;
				RaisePropertyChanged(nameof(this.GatewayPorts));
			}
		}

		/// <summary>
		/// Every selection change re-evaluates all port, translation and refresh commands, since
		/// edit, remove, start and stop depend on the selected port's status and IsStarted.
		/// </summary>
		public GatewayPortViewModel SelectedPort
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.selectedPort; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.selectedPort = value;
				RaisePropertyChanged(nameof(this.SelectedPort));
				
				RefreshEditCommands();
			}
		}

		/// <summary>
		/// Remove shares the edit predicate, so a port can be removed under exactly the same
		/// conditions under which it can be edited.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeGatewayPortsComponent()
		{
			this.AddPortCommand = new DelegateCommand(AddPortCommandExecute, AddPortCommandCanExecute);
			this.EditPortCommand = new DelegateCommand(EditPortCommandExecute, EditPortCommandCanExecute);
			this.RemovePortCommand = new DelegateCommand(RemovePortCommandExecute, EditPortCommandCanExecute);
			this.StartPortCommand = new DelegateCommand(StartPortCommandExecute, StartPortCommandCanExecute);
			this.StopPortCommand = new DelegateCommand(StopPortCommandExecute, StopPortCommandCanExecute);
		}

		/// <summary>
		/// Called through RefreshEditCommands whenever selection, connection or a pending status
		/// may have changed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshPortCommands()
		{
			this.AddPortCommand.RaiseCanExecuteChanged();
			this.EditPortCommand.RaiseCanExecuteChanged();
			this.RemovePortCommand.RaiseCanExecuteChanged();
			this.StartPortCommand.RaiseCanExecuteChanged();
			this.StopPortCommand.RaiseCanExecuteChanged();
		}

		public DelegateCommand AddPortCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public DelegateCommand EditPortCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public DelegateCommand RemovePortCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public DelegateCommand StartPortCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public DelegateCommand StopPortCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		/// <summary>
		/// Adding needs only a connection, not a selection.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Boolean AddPortCommandCanExecute()
		{
			return this.isOnline;
		}

		/// <summary>
		/// Only Real ports can be edited or removed; a port with a pending task stays locked until
		/// the merge swaps it for a fresh Real model once its task is Completed or Failed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Boolean EditPortCommandCanExecute()
		{
			var viewModel = this.SelectedPort;

			return viewModel != null &&
					viewModel.Status == GatewayPortStatus.Real &&
					this.isOnline;
		}

		/// <summary>
		/// Start and Stop are mutually exclusive through IsStarted, so at most one of them is
		/// enabled for a given port.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Boolean StartPortCommandCanExecute()
		{
			var viewModel = this.SelectedPort;

			return viewModel != null &&
					viewModel.Status == GatewayPortStatus.Real &&
					this.isOnline &&
					!viewModel.IsStarted;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Boolean StopPortCommandCanExecute()
		{
			var viewModel = this.SelectedPort;

			return viewModel != null &&
					viewModel.Status == GatewayPortStatus.Real &&
					this.isOnline &&
					viewModel.IsStarted;
		}

		/// <summary>
		/// Opens the port editor on a blank template and, once the dialog is confirmed, asks the
		/// gateway to create the port; on success a pending Added model is appended at once, so the
		/// user sees the port before the gateway state lists it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddPortCommandExecute()
		{
			// The template starts with the ScoutMt600 protocol, the ScoutSocket data provider and
			// no configurations; the dialog supplies everything else.
			var viewModel = new GatewayPortEditViewModel(new GatewayPortViewModel(ScoutProtocols.ScoutMt600, ScoutDataProviders.ScoutSocket, (IDeviceDataProviderConfiguration)null, (IDeviceDataProtocolConfiguration)null));
			var view = new GatewayPortEditView
			{
				Model = viewModel
			};

			// The callback runs after the dialog closes; a false or null result cancels without
			// any request.
			DialogHelper.ShowWindow(view, viewModel, dialogResult =>
			{
				if (dialogResult != true)
				{
					return;
				}

				// A null result means the dialog produced no usable port, so nothing is sent.
				var portModel = viewModel.GetGatewayPort();

				if (portModel == null)
				{
					return;
				}

				this.IsBusy = true;

				try
				{
					var settings = portModel.GetPortSettings();

					// Incomplete settings abort here and clear the busy flag; the request is never
					// made.
					if (settings == null ||
						settings.Port == null ||
						settings.AssignedTerminals == null)
					{
						this.IsBusy = false;
						return;
					}

					// Captured so the completion callback can write the server-assigned id into
					// the same object the new view model is built from.
					var port = settings.Port;

					TerminalGatewaysModel.Instance.RequestCreateGatewayPort(
						this.GatewayId,
						settings,
						state =>
						{
							// A null or Failed task state adds nothing, but the busy flag is still
							// cleared and a full state refresh still runs.
							if (state != null &&
								state.Status != GatewayTaskStatus.Failed)
							{
								// The new port id is only known when the task configuration is a
								// port configuration; any other configuration leaves the list
								// unchanged.
								if (state.Configuration is GatewayPortTaskStateConfiguration createConfiguration)
								{
									// The merge matches pending and server ports by PortId, so the
									// new model must carry the real id to be recognised later; for
									// example, once the state lists this id, the Added model is
									// swapped for a fresh Real one.
									port.Id = createConfiguration.PortId;

									// Added status plus TaskId marks the model as pending: the
									// port merge keeps it even while the gateway state does not
									// list it yet.
									var newModel = new GatewayPortViewModel(settings)
									{
										Status = GatewayPortStatus.Added,
										TaskId = state.TaskId
									};
									
									this.GatewayPorts.Add(newModel);
								}
							}

							// Обновляем порты
							this.IsBusy = false;
							// Re-enable commands before the full refresh, which reloads the
							// gateway state and merges the pending model.
							this.RefreshEditCommands();
							this.OnRefreshCommandUpdated();
						});
				}
				catch (Exception exception)
				{
					this.IsBusy = false;
					this.RefreshEditCommands();
					this.OnRefreshCommandUpdated();

					throw;
				}
			});
		}

		/// <summary>
		/// Edits the selected port through the same dialog and sends an update request; the
		/// selected model gets the dialog's result only after the request reports success.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EditPortCommandExecute()
		{
			var selectedPortModel = this.SelectedPort;
			if (selectedPortModel == null)
			{
				return;
			}

			// The editor is built around the selected model; GetGatewayPort later yields the
			// edited model that is sent and then applied.
			var viewModel = new GatewayPortEditViewModel(selectedPortModel);
			var view = new GatewayPortEditView
			{
				Model = viewModel
			};

			DialogHelper.ShowWindow(view, viewModel, dialogResult =>
			{
				if (dialogResult != true)
				{
					return;
				}

				var editedPortModel = viewModel.GetGatewayPort();

				if (editedPortModel == null)
				{
					return;
				}

				this.IsBusy = true;

				try
				{
					var settings = editedPortModel.GetPortSettings();

					if (settings == null ||
						settings.Port == null ||
						settings.AssignedTerminals == null)
					{
						this.IsBusy = false;
						return;
					}

					TerminalGatewaysModel.Instance.RequestUpdateGatewayPort(
						this.GatewayId,
						settings,
						state =>
						{
							// On success the selected model takes the edited values and the Edited
							// status, which keeps this instance in place during merges until its
							// task ends.
							if (state != null &&
								state.Status != GatewayTaskStatus.Failed)
							{
								selectedPortModel.Update(editedPortModel);
								selectedPortModel.Status = GatewayPortStatus.Edited;
								selectedPortModel.TaskId = state.TaskId;
							}

							this.IsBusy = false;
							this.RefreshEditCommands();
							this.OnRefreshCommandUpdated();
						});
				}
				catch (Exception exception)
				{
					this.IsBusy = false;
					this.RefreshEditCommands();
					this.OnRefreshCommandUpdated();

					throw;
				}
			});
		}

		/// <summary>
		/// Asks for confirmation and then requests deletion by port id; the port stays in the list,
		/// marked Deleted, until a merge after its task finishes lets the gateway state decide
		/// whether it remains.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemovePortCommandExecute()
		{
			var portModel = this.SelectedPort;
			if (portModel == null)
			{
				return;
			}

			// Any answer other than true, including a closed prompt, leaves the port untouched.
			DialogHelper.ShowQuestion(
					InfrastructureResources.DeleteConfirmationText,
					b =>
					{
						if (b != true)
						{
							return;
						}

						try
						{
							this.IsBusy = true;

							var portId = portModel.PortId;

							TerminalGatewaysModel.Instance.RequestDeleteGatewayPort(
								this.GatewayId, 
								portId,
								state =>
								{
									if (state != null &&
										state.Status != GatewayTaskStatus.Failed)
									{
										// Deleted makes the port non-Real, so every edit, remove,
										// start and stop command turns off for it at once.
										portModel.Status = GatewayPortStatus.Deleted;
										portModel.TaskId = state.TaskId;
									}

									// Обновляем порты
									this.IsBusy = false;
									this.RefreshEditCommands();
									this.OnRefreshCommandUpdated();
								});
						}
						catch (Exception exception)
						{
							this.IsBusy = false;
							this.RefreshEditCommands();
							this.OnRefreshCommandUpdated();

							throw;
						}
					},
					MessageButtons.YesNo,
					InfrastructureResources.DeleteConfirmationTitle);
		}

		/// <summary>
		/// Starts the selected port without a dialog; the status becomes Starting until the merge
		/// sees the task finish, and the server's IsStarted then drives the Start/Stop buttons.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartPortCommandExecute()
		{
			var selectedPort = this.SelectedPort;
			if (selectedPort == null)
			{
				return;
			}

			try
			{
				this.IsBusy = true;

				var portId = selectedPort.PortId;

				TerminalGatewaysModel.Instance.RequestStartGatewayPort(
					this.GatewayId, 
					portId,
					state =>
					{
						if (state != null &&
							state.Status != GatewayTaskStatus.Failed)
						{
							selectedPort.Status = GatewayPortStatus.Starting;
							selectedPort.TaskId = state.TaskId;
						}

						// Обновляем порты
						this.IsBusy = false;
						this.RefreshEditCommands();
						this.OnRefreshCommandUpdated();
					});
			}
			catch (Exception exception)
			{
				this.IsBusy = false;
				this.RefreshEditCommands();
				this.OnRefreshCommandUpdated();

				throw;
			}
		}

		/// <summary>
		/// Mirror of StartPortCommandExecute: a successful request marks the port Stopping until
		/// its task finishes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StopPortCommandExecute()
		{
			var selectedPort = this.SelectedPort;
			if (selectedPort == null)
			{
				return;
			}

			try
			{
				this.IsBusy = true;

				var portId = selectedPort.PortId;

				TerminalGatewaysModel.Instance.RequestStopGatewayPort(
					this.GatewayId, 
					portId,
					state =>
					{
						if (state != null &&
							state.Status != GatewayTaskStatus.Failed)
						{
							selectedPort.Status = GatewayPortStatus.Stopping;
							selectedPort.TaskId = state.TaskId;
						}

						// Обновляем порты
						this.IsBusy = false;
						this.RefreshEditCommands();
						this.OnRefreshCommandUpdated();
					});
			}
			catch (Exception exception)
			{
				this.IsBusy = false;
				this.RefreshEditCommands();
				this.OnRefreshCommandUpdated();

				throw;
			}
		}

		#endregion


		#region GatewayTranslations

		/// <summary>
		/// Replaced wholesale by UpdateTranslations, except for the direct append made after a
		/// successful create.
		/// </summary>
		public ObservableCollection<GatewayTranslationViewModel> GatewayTranslations
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.gatewayTranslations; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				this.gatewayTranslations = value;
				RaisePropertyChanged(nameof(this.GatewayTranslations));
			}
		}

		/// <summary>
		/// As with ports, each selection change re-evaluates every command.
		/// </summary>
		public GatewayTranslationViewModel SelectedTranslation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.selectedTranslation; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.selectedTranslation = value;
				RaisePropertyChanged(nameof(this.SelectedTranslation));

				RefreshEditCommands();
			}
		}

		/// <summary>
		/// Each translation command has its own predicate; the edit and remove predicates check the
		/// same conditions.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeGatewayTranslationsComponent()
		{
			this.AddTranslationCommand = new DelegateCommand(AddTranslationCommandExecute, AddTranslationCommandCanExecute);
			this.EditTranslationCommand = new DelegateCommand(EditTranslationCommandExecute, EditTranslationCommandCanExecute);
			this.RemoveTranslationCommand = new DelegateCommand(RemoveTranslationCommandExecute, RemoveTranslationCommandCanExecute);
			this.StartTranslationCommand = new DelegateCommand(StartTranslationCommandExecute, StartTranslationCommandCanExecute);
			this.StopTranslationCommand = new DelegateCommand(StopTranslationCommandExecute, StopTranslationCommandCanExecute);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshTranslationCommands()
		{
			this.AddTranslationCommand.RaiseCanExecuteChanged();
			this.EditTranslationCommand.RaiseCanExecuteChanged();
			this.RemoveTranslationCommand.RaiseCanExecuteChanged();
			this.StartTranslationCommand.RaiseCanExecuteChanged();
			this.StopTranslationCommand.RaiseCanExecuteChanged();
		}

		public DelegateCommand AddTranslationCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Boolean AddTranslationCommandCanExecute()
		{
			return this.isOnline;
		}

		/// <summary>
		/// Loads the available channel types and protocol types, then fetches the gateway's
		/// assigned terminal previews asynchronously before opening the editor on a blank Scout3
		/// template with no devices.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddTranslationCommandExecute()
		{
			var dataProviders = TranslationChannelTypeModel.Instance.GetChannelTypes();
			var translationTypes = TranslationProtocolTypeModel.Instance.GetProtocolTypes();

			var translationViewModel = new GatewayTranslationViewModel(
				ScoutTranslations.Scout3,
				ScoutTranslations.Scout3,
				String.Empty,
				String.Empty,
				null,
				null,
				new DeviceId[0]);

			// The editor opens only inside this callback, after the terminal previews have
			// arrived.
			TerminalGatewaysModel.Instance.RequestAssignedTerminalPreviews(this.GatewayId, collection =>
			{
				var viewModel = new GatewayTranslationEditViewModel(translationViewModel, translationTypes, dataProviders, collection.TerminalPreviews);
				var view = new GatewayTranslationEditView
				{
					Model = viewModel
				};

				DialogHelper.ShowWindow(view, viewModel, dialogResult =>
				{
					if (dialogResult != true)
					{
						return;
					}

					// Reassigns the captured template variable to the dialog's result; the same
					// object is later applied to the new model through Update.
					translationViewModel = viewModel.GetGatewayTranslation();
					if (translationViewModel == null)
					{
						return;
					}

					this.IsBusy = true;

					try
					{
						// GetTranslation converts the view model into the object that is sent; a
						// null result clears the busy flag and still runs a full refresh.
						var translation = translationViewModel.GetTranslation();
						if (translation == null)
						{
							this.IsBusy = false;
							this.RefreshEditCommands();
							this.OnRefreshCommandUpdated();
							return;
						}

						TerminalGatewaysModel.Instance.RequestCreateGatewayTranslation(
							this.GatewayId,
							translation,
							state =>
							{
								if (state != null &&
									state.Status != GatewayTaskStatus.Failed)
								{
									// As with ports, the server-assigned id is only known when the
									// task configuration is a translation configuration.
									if (state.Configuration is GatewayTranslationTaskStateConfiguration createConfiguration)
									{
										// The merge matches by TranslationId, so the new model
										// needs the real id to be found again.
										translation.Id = createConfiguration.TranslationId;

										var newModel = new GatewayTranslationViewModel(translation)
										{
											Status = GatewayTranslationStatus.Added,
											TaskId = state.TaskId
										};

										// The model is built from the sent translation, and Update
										// then applies the dialog's view model to it as well.
										newModel.Update(translationViewModel);

										this.GatewayTranslations.Add(newModel);
									}
								}

								// Обновляем карты каналов
								this.IsBusy = false;
								this.RefreshEditCommands();
								this.OnRefreshCommandUpdated();
							});
					}
					catch (Exception exception)
					{
						this.IsBusy = false;
						this.RefreshEditCommands();
						this.OnRefreshCommandUpdated();

						throw;
					}
				});
			});
		}

		public DelegateCommand EditTranslationCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Boolean EditTranslationCommandCanExecute()
		{
			var viewModel = this.SelectedTranslation;

			return viewModel != null &&
					viewModel.Status == GatewayTranslationStatus.Real &&
					this.isOnline;
		}

		/// <summary>
		/// Edits the selected translation; the editor is offered only the translation's current
		/// protocol type and channel type, as single-element lists.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EditTranslationCommandExecute()
		{
			var selectedTranslation = this.SelectedTranslation;

			if (selectedTranslation == null)
			{
				return;
			}

			var selectedTranslationType = TranslationProtocolTypeModel.Instance.GetProtocolType(selectedTranslation.ProtocolTypeId);
			var selectedDataProvider = TranslationChannelTypeModel.Instance.GetChannelType(selectedTranslation.ChannelTypeId);

			TerminalGatewaysModel.Instance.RequestAssignedTerminalPreviews(this.GatewayId, collection =>
			{
				// Terminal previews again come from a fresh request, so the editor always sees the
				// current assignment.
				var viewModel = new GatewayTranslationEditViewModel(selectedTranslation, new[] { selectedTranslationType }, new[] { selectedDataProvider }, collection.TerminalPreviews);
				var view = new GatewayTranslationEditView { Model = viewModel };

				DialogHelper.ShowWindow(view, viewModel, dialogResult =>
				{
					if (dialogResult != true)
					{
						return;
					}

					var translationViewModel = viewModel.GetGatewayTranslation();
					if (translationViewModel == null)
					{
						return;
					}

					this.IsBusy = true;

					try
					{
						var translation = translationViewModel.GetTranslation();
						if (translation == null)
						{
							this.IsBusy = false;
							this.RefreshEditCommands();
							this.OnRefreshCommandUpdated();
							return;
						}

						TerminalGatewaysModel.Instance.RequestUpdateGatewayTranslation(
							this.GatewayId,
							translation,
							state =>
							{
								if (state != null &&
									state.Status != GatewayTaskStatus.Failed)
								{
									// On success the selected instance is updated and marked
									// Edited, keeping it in place during merges until its task
									// ends.
									selectedTranslation.Update(translationViewModel);
									selectedTranslation.Status = GatewayTranslationStatus.Edited;
									selectedTranslation.TaskId = state.TaskId;
								}

								// Обновляем карты каналов
								this.IsBusy = false;
								this.RefreshEditCommands();
								this.OnRefreshCommandUpdated();
							});
					}
					catch (Exception exception)
					{
						this.IsBusy = false;
						this.RefreshEditCommands();
						this.OnRefreshCommandUpdated();

						throw;
					}
				});
			});
		}

		public DelegateCommand RemoveTranslationCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		/// <summary>
		/// Removal requires the same conditions as editing: a selected Real translation and a
		/// connection.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Boolean RemoveTranslationCommandCanExecute()
		{
			var viewModel = this.SelectedTranslation;

			return viewModel != null &&
					viewModel.Status == GatewayTranslationStatus.Real &&
					this.isOnline;
		}

		/// <summary>
		/// Confirms, then requests deletion by translation id; the model stays visible with Deleted
		/// status until a merge after its task finishes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveTranslationCommandExecute()
		{
			var selectedTranslation = this.SelectedTranslation;
			if (selectedTranslation == null)
			{
				return;
			}

			DialogHelper.ShowQuestion(
					InfrastructureResources.DeleteConfirmationText,
					answerIsPositive =>
					{
						if (answerIsPositive != true)
						{
							return;
						}

						try
						{
							this.IsBusy = true;

							var translationId = selectedTranslation.TranslationId;

							TerminalGatewaysModel.Instance.RequestDeleteGatewayTranslation(this.GatewayId, translationId, state =>
							{
								if (state != null &&
									state.Status != GatewayTaskStatus.Failed)
								{
									selectedTranslation.Status = GatewayTranslationStatus.Deleted;
									selectedTranslation.TaskId = state.TaskId;
								}

								// Обновляем карты каналов
								this.IsBusy = false;
								this.RefreshEditCommands();
								this.OnRefreshCommandUpdated();
							});
						}
						catch (Exception exception)
						{
							this.IsBusy = false;
							this.RefreshEditCommands();
							this.OnRefreshCommandUpdated();

							throw;
						}
					},
					MessageButtons.YesNo,
					InfrastructureResources.DeleteConfirmationTitle);
		}

		public DelegateCommand StartTranslationCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public DelegateCommand StopTranslationCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		/// <summary>
		/// Start and Stop exclude each other through IsStarted, as for ports.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Boolean StartTranslationCommandCanExecute()
		{
			var viewModel = this.SelectedTranslation;

			return viewModel != null &&
					viewModel.Status == GatewayTranslationStatus.Real &&
					this.isOnline &&
					!viewModel.IsStarted;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Boolean StopTranslationCommandCanExecute()
		{
			var viewModel = this.SelectedTranslation;

			return viewModel != null &&
					viewModel.Status == GatewayTranslationStatus.Real &&
					this.isOnline &&
					viewModel.IsStarted;
		}

		/// <summary>
		/// No dialog; a successful request marks the translation Starting and stores the task id
		/// for the merge to track.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartTranslationCommandExecute()
		{
			var selectedTranslation = this.SelectedTranslation;
			if (selectedTranslation == null)
			{
				return;
			}

			try
			{
				this.IsBusy = true;

				var translationId = selectedTranslation.TranslationId;

				TerminalGatewaysModel.Instance.RequestStartGatewayTranslation(
					this.GatewayId,
					translationId,
					state =>
						{
							if (state != null &&
								state.Status != GatewayTaskStatus.Failed)
							{
								selectedTranslation.Status = GatewayTranslationStatus.Starting;
								selectedTranslation.TaskId = state.TaskId;
							}
	
							// Обновляем карты каналов
							this.IsBusy = false;
							this.RefreshEditCommands();
							this.OnRefreshCommandUpdated();
						});
			}
			catch (Exception exception)
			{
				this.IsBusy = false;
				this.RefreshEditCommands();
				this.OnRefreshCommandUpdated();

				throw;
			}
		}

		/// <summary>
		/// Mirror of StartTranslationCommandExecute with the Stopping status.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StopTranslationCommandExecute()
		{
			var selectedTranslation = this.SelectedTranslation;
			if (selectedTranslation == null)
			{
				return;
			}

			try
			{
				this.IsBusy = true;

				var translationId = selectedTranslation.TranslationId;

				TerminalGatewaysModel.Instance.RequestStopGatewayTranslation(
					this.GatewayId, 
					translationId,
					state =>
					{
						if (state != null &&
							state.Status != GatewayTaskStatus.Failed)
						{
							selectedTranslation.Status = GatewayTranslationStatus.Stopping;
							selectedTranslation.TaskId = state.TaskId;
						}

						// Обновляем карты каналов
						this.IsBusy = false;
						this.RefreshEditCommands();
						this.OnRefreshCommandUpdated();
					});
			}
			catch (Exception exception)
			{
				this.IsBusy = false;
				this.RefreshEditCommands();
				this.OnRefreshCommandUpdated();

				throw;
			}
		}
		#endregion

		/// <summary>
		/// The equality check skips redundant notifications; nothing else in this class reads the
		/// value.
		/// </summary>
		public String FullSearchText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.fullSearchText; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (this.fullSearchText == value) return;

				this.fullSearchText = value;
				RaisePropertyChanged(nameof(this.FullSearchText));
			}
		}

		/// <summary>
		/// Returns 0 when there is no snapshot, and that value is passed to every gateway request.
		/// </summary>
		public Int32 GatewayId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				var state = this.State;

				if (state == null)
				{
					return 0;
				}

				return state.GatewayId;
			}
		}

		public String Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				var state = this.State;

				if (state == null)
				{
					return String.Empty;
				}

				// A null name is replaced by an empty string inside the snapshot itself, so later
				// reads find the empty string too; Description below does the same.
				return state.GatewayName ?? (state.GatewayName = String.Empty);
			}
		}

		public String Description
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				var state = this.State;

				if (state == null)
				{
					return String.Empty;
				}

				return state.GatewayDescription ?? (state.GatewayDescription = String.Empty);
			}
		}

		public UInt32 TotalTerminals
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				var state = this.State;

				if (state == null)
				{
					return 0;
				}

				return state.TotalTerminals;
			}
		}

		/// <summary>
		/// Maps the snapshot's ActiveTerminals count.
		/// </summary>
		public UInt32 TotalTerminalsOnline
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				var state = this.State;

				if (state == null)
				{
					return 0;
				}

				return state.ActiveTerminals;
			}
		}

		/// <summary>
		/// Summed over the loaded terminal view models rather than taken from State, so it changes
		/// only when StartProgressUpdate rebuilds Terminals; for example, terminals with 10, 0 and
		/// 5 messages give 15.
		/// </summary>
		public Int32 TotalMessages
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (this.State == null)
				{
					return 0;
				}

				var terminals = this.Terminals;
				if (terminals != null)
				{
                    return terminals.Sum(terminal => terminal.TotalMessages);
				}

				return 0;
			}
		}

		public String StartTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				var state = this.State;

				if (state == null)
				{
					return Resources.StatisticsItemViewModel_NoData;
				}

				// DateTime.MinValue marks a gateway that has never started, shown as the no-data
				// text.
				if (state.StartTime == DateTime.MinValue)
				{
					return Resources.StatisticsItemViewModel_NoData;
				}

				return state.StartTime.ToString(@"dd.MM.yyyy HH:mm");
			}
		}

		/// <summary>
		/// Gated on StartTime rather than UpTime, so a never-started gateway shows no data. The
		/// format is days.hours:minutes:seconds; for example, 1 day 2 hours 3 minutes 4 seconds
		/// gives "01.02:03:04".
		/// </summary>
		public String UpTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				var state = this.State;

				if (state == null)
				{
					return Resources.StatisticsItemViewModel_NoData;
				}

				if (state.StartTime == DateTime.MinValue)
				{
					return Resources.StatisticsItemViewModel_NoData;
				}

				return state.UpTime.ToString(@"dd\.hh\:mm\:ss");
			}
		}

		/// <summary>
		/// The entry point of RefreshCommand. With online data selected, the terminal reload runs
		/// first and the port and translation merge runs as its final callback; otherwise only the
		/// merge runs.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Refresh()
		{
			try
			{
				if (this.IsOnlineDataSelected)
				{
					// Passed as a callback so the merge starts only after the terminal list has
					// been rebuilt.
					Action onUpdatedCallback = OnRefreshCommandUpdated;

					StartProgressUpdate(onUpdatedCallback);
				}
				else
				{
					OnRefreshCommandUpdated();
				}	
			}
			catch (Exception exception)
			{
				// Catches only exceptions thrown synchronously while starting the refresh;
				// failures inside the asynchronous callbacks never reach this block.
				this.IsBusy = false;

				RefreshEditCommands();

				throw;
			}
		}

		/// <summary>
		/// Reloads the assigned terminals, attaches online values for three sensors to each,
		/// replaces Terminals and restores the selection, then invokes the callback.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartProgressUpdate(Action onUpdatedCallback)
		{
			// Queued to the UI thread, so the busy flag is shown even when the refresh starts
			// elsewhere.
			ThreadExtensions.BeginInvokeInUiThread(new Action(() =>
			{
				this.IsBusy = true;
			}));

			// Captured before the request so the same terminal can be re-selected in the rebuilt
			// list by TerminalId.
			var selectedTerminal = this.SelectedTerminal;

			TerminalGatewaysModel.Instance.RequestAssignedTerminals(this.GatewayId, terminals =>
			{
				// With no terminal list the method stops here and the callback is never invoked,
				// so the port and translation merge is skipped on this refresh.
				if (terminals == null ||
					terminals.Terminals == null)
				{
					this.IsBusy = false;
					return;
				}

				// Keyed by TerminalId; if the list repeats an id, the later entry wins.
				var newTerminals = new Dictionary<Int32, GatewayTerminalViewModel>();

				foreach (var terminalDto in terminals.Terminals)
				{
					if (terminalDto == null)
					{
						continue;
					}

					newTerminals[terminalDto.TerminalId] = new GatewayTerminalViewModel(terminalDto);
				}

				// Список требуемых текущих параметров
				var sensors = new List<SensorDefinition>
				{
					new SensorDefinition(SensorType.BatteryRemaining, null, SensorValueFormat.LowLevel),
					new SensorDefinition(SensorType.GsmLevel, null, SensorValueFormat.LowLevel),
					new SensorDefinition(SensorType.ChannelLocalId, null, SensorValueFormat.LowLevel)
				};

				// Online data is requested only for the ids just collected, and only for battery
				// remaining, GSM level and channel local id in low-level format.
				var request = new TerminalOnlineDataRequest(newTerminals.Keys.ToArray(), false, true, false, false, true, sensors.ToArray());

				OnlineDataModel.Instance.RequestOnlineDataForTerminals(request)
				.ContinueWithUi(onlineData =>
				{
					// A failed or empty online-data reply still rebuilds the list; those terminals
					// simply have no online data attached.
					if (onlineData != null && onlineData.IsSuccess)
					{
						if (onlineData.Data != null)
						{
							foreach (var data in onlineData.Data)
							{
								if (data != null)
								{
									if (newTerminals.TryGetValue(data.TerminalId, out var terminal))
									{
										if (terminal != null)
										{
											terminal.TerminalOnlineData = data;
										}
									}
								}
							}
						}
					}

					this.Terminals = new ObservableCollection<GatewayTerminalViewModel>(newTerminals.Values.ToArray());

					this.RaisePropertyChanged(nameof(this.Terminals));

					// Установим выделенный терминал
					if (selectedTerminal != null)
					{
						// Reuses selectedTerminal as the out variable; if the old terminal is
						// gone, selection falls back to the first terminal, or null when the list
						// is empty.
						if (newTerminals.TryGetValue(selectedTerminal.TerminalId, out selectedTerminal) && selectedTerminal != null)
						{
							this.SelectedTerminal = selectedTerminal;
						}
						else
						{
							this.SelectedTerminal = this.Terminals.FirstOrDefault();
						}
					}
					else
					{
						this.SelectedTerminal = this.Terminals.FirstOrDefault();
					}

					RaisePropertyChanged(nameof(this.TotalTerminals));
					RaisePropertyChanged(nameof(this.TotalTerminalsOnline));
					RaisePropertyChanged(nameof(this.TotalMessages));

					RaisePropertyChanged(nameof(this.StartTime));
					RaisePropertyChanged(nameof(this.UpTime));

					// Скрываем прогресс
					this.IsBusy = false;

					// Invoked last, after the terminal statistics notifications, so the merge sees
					// the new terminal list.
					if (onUpdatedCallback != null)
					{
						onUpdatedCallback();
					}
				});
			});
		}

		/// <summary>
		/// Rebuilds GatewayPorts on a task by merging the gateway state's ports with the pending
		/// local models. The returned task completes only after the UI thread has swapped in the
		/// new collection.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Task UpdatePortsAndTranslations(GatewayInfoDto state)
		{
			return Task.Factory.StartNew(() =>
			{
				try
				{
					// Получим список выделенных в текущий момент входных каналов
					var selectedPort = this.SelectedPort;

					// A snapshot copy keyed by PortId, so the live collection is not enumerated
					// while the merge runs off the UI thread.
					var oldPortModels = new Dictionary<Guid, GatewayPortViewModel>();

					// Получим все входные каналы
					foreach (var portModel in this.GatewayPorts.ToArray())
					{
						if (portModel == null)
						{
							continue;
						}

						oldPortModels[portModel.PortId] = portModel;
					}

					// Maps task id to port id; if several ports share a task id, only the last one
					// is tracked.
					var taskIds = new Dictionary<Guid, Guid>();

					// Сгруппируем молели входных каналов по задачам, которые их породили
					foreach (var portModel in oldPortModels.Values)
					{
						if (portModel == null)
						{
							continue;
						}

						if (portModel.TaskId.HasValue)
						{
							taskIds[portModel.TaskId.Value] = portModel.PortId;
						}
					}

					// Получим состояния задач, чтобы понять - нам нужно показывать временные входные каналы или нет
					var tasks = new Task[taskIds.Count];

					var taskIndex = 0;

					foreach (var pair in taskIds)
					{
						// Only results of type Task<GatewayTaskState> are inspected below.
						tasks[taskIndex] = TerminalGatewaysModel.Instance.RequestTaskState(pair.Key);

						taskIndex++;
					}

					// Дождемся выполнения всех задач
					Task.WaitAll(tasks);

					// Удалим временные модели, для которых задачи уже завершились
					foreach (var task in tasks.OfType<Task<GatewayTaskState>>())
					{
						var task_o = task.Result;
						if (task_o == null)
						{
							continue;
						}

						// A finished task, whether Completed or Failed, drops its pending model so
						// the server's version wins; a task still running keeps its model in the
						// dictionary.
						if (task_o.Status == GatewayTaskStatus.Completed ||
							task_o.Status == GatewayTaskStatus.Failed)
						{
							if (taskIds.TryGetValue(task_o.TaskId, out var portId))
							{
								oldPortModels.Remove(portId);
							}
						}
					}

					// Получим актуальный список входных каналов с их реальными состояниями
					var newPortModels = new Dictionary<Guid, GatewayPortViewModel>();

					// A null port list in the state counts as empty.
					foreach (var portInfo in state.Ports ?? new GatewayPortInfo[0])
					{
						if (portInfo == null)
						{
							continue;
						}

						var portSettings = portInfo.Settings;
						if (portSettings == null)
						{
							continue;
						}

						var port = portSettings.Port;
						if (port == null)
						{
							continue;
						}

						// By default every listed port becomes a fresh Real model built from the
						// server info.
						var portModel = new GatewayPortViewModel(portInfo)
						{
							Status = GatewayPortStatus.Real
						};

						// Отличим реальный или временный входной канал
						if (oldPortModels.TryGetValue(port.Id, out var oldPortModel))
						{
							if (oldPortModel != null)
							{
								// Новый канал уже стал реальным
								if (oldPortModel.Status == GatewayPortStatus.Added)
								{
									oldPortModels.Remove(port.Id);
								}

								if (oldPortModel.Status == GatewayPortStatus.Edited)
								{
									oldPortModels.Remove(port.Id);

									portModel = oldPortModel;
								}

								if (oldPortModel.Status == GatewayPortStatus.Deleted)
								{
									oldPortModels.Remove(port.Id);

									portModel = oldPortModel;
								}

								if (oldPortModel.Status == GatewayPortStatus.Starting)
								{
									oldPortModels.Remove(port.Id);

									portModel = oldPortModel;
								}

								if (oldPortModel.Status == GatewayPortStatus.Stopping)
								{
									oldPortModels.Remove(port.Id);

									portModel = oldPortModel;
								}
							}
						}

						// Add throws if the state lists the same port id twice, which aborts this
						// merge through the outer catch.
						newPortModels.Add(port.Id, portModel);
					}

					// Добавим все оставшиеся временные каналы, они просто еще не обновились в состоянии шлюза
					foreach (var pair in oldPortModels.Values)
					{
						// Of the leftovers, only Added models are kept: ports created locally
						// whose task is still running and that the state does not list yet.
						// Pending models of other statuses that are no longer listed disappear.
						if (pair.Status == GatewayPortStatus.Added)
						{
							newPortModels.Add(pair.PortId, pair);
						}
					}

					// Обновим модели
					var finalEvent = new ManualResetEvent(false);

					ThreadExtensions.BeginInvokeInUiThread(new Action(() =>
					{
						try
						{
							// The SelectedPort setter re-evaluates commands; selection is restored
							// by PortId, otherwise it falls back to the first port or to null.
							this.GatewayPorts = new ObservableCollection<GatewayPortViewModel>(newPortModels.Values);

							if (selectedPort != null)
							{
								this.SelectedPort = this.GatewayPorts.FirstOrDefault(port => selectedPort.PortId == port.PortId) ?? this.GatewayPorts.FirstOrDefault();
							}
							else
							{
								this.SelectedPort = this.GatewayPorts.FirstOrDefault();
							}
						}
						catch (Exception exception)
						{
							// UI-side failures are logged, and the event is still set below so the
							// waiting task is released.
							LogManager.ExceptionLog.ErrorException(exception);
						}

						finalEvent.Set();
					}));

					finalEvent.WaitOne();
				}
				catch (Exception exception)
				{
					LogManager.ExceptionLog.ErrorException(exception);
				}
			});
		}

		/// <summary>
		/// The same merge scheme applied to GatewayTranslations, matched by TranslationId.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Task UpdateTranslations(GatewayInfoDto state)
		{
			return Task.Factory.StartNew(() =>
			{
				try
				{
					var selectedTranslation = this.SelectedTranslation;

					var dictionary = new Dictionary<Guid, GatewayTranslationViewModel>();

					// Unlike the port merge, null entries are not skipped here; one would throw,
					// and the outer catch logs it without changing the translations.
					foreach (var translation in this.GatewayTranslations.ToArray())
					{
						dictionary[translation.TranslationId] = translation;
					}

					// Заполняем по идентификаторам задач
					var taskIds = new Dictionary<Guid, Guid>();

					foreach (var translation in dictionary.Values)
					{
						if (translation == null)
						{
							continue;
						}

						if (translation.TaskId.HasValue)
						{
							taskIds[translation.TaskId.Value] = translation.TranslationId;
						}
					}

					var tasks = new Task[taskIds.Count];

					int taskIndex = 0;

					foreach (var pair in taskIds)
					{
						tasks[taskIndex] = TerminalGatewaysModel.Instance.RequestTaskState(pair.Key);

						taskIndex++;
					}

					// Дождемся выполнения всех задач
					Task.WaitAll(tasks);

					// Удалим временные модели, для которых задачи уже завершились
					foreach (var task in tasks.OfType<Task<GatewayTaskState>>())
					{
						var task_o = task.Result;

						if (task_o == null)
						{
							continue;
						}

						// Same rule as for ports: a Completed or Failed task drops its pending
						// model so the server's version is used.
						if (taskIds.TryGetValue(task_o.TaskId, out var translationId))
						{
							if (task_o.Status == GatewayTaskStatus.Completed ||
								task_o.Status == GatewayTaskStatus.Failed)
							{
								dictionary.Remove(translationId);
							}
						}
					}

					var newTranslations = new Dictionary<Guid, GatewayTranslationViewModel>();

					foreach (var translationInfo in state.Translations ?? new GatewayTranslationInfo[0])
					{
						if (translationInfo == null)
						{
							continue;
						}

						var translation = translationInfo.Translation;
						if (translation == null)
						{
							continue;
						}

						var newModel = new GatewayTranslationViewModel(translationInfo)
						{
							Status = GatewayTranslationStatus.Real
						};

						if (dictionary.TryGetValue(translation.Id, out var translationViewModel))
						{
							if (translationViewModel != null)
							{
								// Old Real and Added models give way to the fresh server model;
								// Edited, Starting, Stopping and Deleted models are kept until
								// their task finishes.
								if (translationViewModel.Status == GatewayTranslationStatus.Real)
								{
									dictionary.Remove(translation.Id);
								}

								if (translationViewModel.Status == GatewayTranslationStatus.Added)
								{
									dictionary.Remove(translation.Id);
								}

								if (translationViewModel.Status == GatewayTranslationStatus.Edited)
								{
									dictionary.Remove(translation.Id);

									newModel = translationViewModel;
								}

								if (translationViewModel.Status == GatewayTranslationStatus.Starting)
								{
									dictionary.Remove(translation.Id);

									newModel = translationViewModel;
								}

								if (translationViewModel.Status == GatewayTranslationStatus.Stopping)
								{
									dictionary.Remove(translation.Id);

									newModel = translationViewModel;
								}

								if (translationViewModel.Status == GatewayTranslationStatus.Deleted)
								{
									dictionary.Remove(translation.Id);

									newModel = translationViewModel;
								}
							}
						}

						// Duplicate translation ids in the state make Add throw, which ends this
						// merge in the outer catch.
						newTranslations.Add(translation.Id, newModel);
					}

					foreach (var translationViewModel in dictionary.Values)
					{
						// Only Added leftovers survive: translations created locally that the
						// state does not list yet.
						if (translationViewModel.Status == GatewayTranslationStatus.Added)
						{
							newTranslations.Add(translationViewModel.TranslationId, translationViewModel);
						}
					}

					// Same hand-off as in the port merge: the task ends only after the UI-thread
					// swap has run.
					var finalEvent = new ManualResetEvent(false);

					ThreadExtensions.BeginInvokeInUiThread(new Action(() =>
					{
						try
						{
							this.GatewayTranslations = new ObservableCollection<GatewayTranslationViewModel>(newTranslations.Values);

							if (selectedTranslation != null)
							{
								this.SelectedTranslation = this.GatewayTranslations.FirstOrDefault(translation => selectedTranslation.TranslationId == translation.TranslationId) ?? this.GatewayTranslations.FirstOrDefault();
							}
							else
							{
								this.SelectedTranslation = this.GatewayTranslations.FirstOrDefault();
							}
						}
						catch (Exception exception)
						{
							LogManager.ExceptionLog.ErrorException(exception);
						}

						finalEvent.Set();
					}));

					finalEvent.WaitOne();
				}
				catch (Exception exception)
				{
					LogManager.ExceptionLog.ErrorException(exception);
				}
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			InitializeGatewayPortsComponent();
			InitializeGatewayTranslationsComponent();

			// Команды
			this.RefreshCommand = new DelegateCommand(this.Refresh);
		}

		/// <summary>
		/// Re-evaluates every command and re-raises IsConnected, so bindings reread the connection
		/// state along with the buttons.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshEditCommands()
		{
			RefreshPortCommands();
			RefreshTranslationCommands();

			RefreshCommand.RaiseCanExecuteChanged();

			RaisePropertyChanged(nameof(this.IsConnected));
		}

		public DelegateCommand RefreshCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		/// <summary>
		/// Setting this to true triggers a full refresh through RefreshCommand. There is no
		/// equality check, so assigning true again refreshes again, and assigning false only
		/// disables the commands.
		/// </summary>
		public Boolean IsConnected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.isOnline; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isOnline = value;
				RaisePropertyChanged(nameof(this.IsConnected));

				RefreshEditCommands();

				if (this.isOnline)
				{
					if (RefreshCommand.CanExecute())
					{
						RefreshCommand.Execute();
					}
				}
			}
		}

		public Boolean CanEdit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.canEdit; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { this.canEdit = value; }
		}

		/// <summary>
		/// Notifies every property derived from State; it runs after OnRefreshCommandUpdated
		/// replaces the snapshot.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RaiseEditPropertiesChanged()
		{
			RaisePropertyChanged(nameof(this.TotalTerminals));
			RaisePropertyChanged(nameof(this.TotalTerminalsOnline));
			RaisePropertyChanged(nameof(this.TotalMessages));

			RaisePropertyChanged(nameof(this.StartTime));
			RaisePropertyChanged(nameof(this.UpTime));
		}

		/// <summary>
		/// Reloads the gateway state and runs both merges. The busy flag is set on the UI thread,
		/// the request's continuation waits for both merge tasks, and then State is stored and the
		/// busy flag cleared on the UI thread again.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnRefreshCommandUpdated()
		{
			ThreadExtensions.BeginInvokeInUiThread(new Action(() =>
			{
				this.IsBusy = true;

				TerminalGatewaysModel.Instance.RequestGatewayState(this.GatewayId).ContinueWith(x =>
				{
					// A faulted or cancelled request is logged and only the busy flag and commands
					// are restored; the lists keep their previous contents.
					if (x.IsFaulted || x.IsCanceled)
					{
						if (x.Exception != null)
						{
							LogManager.ExceptionLog.ErrorException(x.Exception);
						}

						ThreadExtensions.BeginInvokeInUiThread(new Action(() =>
						{
							this.IsBusy = false;
							this.RefreshEditCommands();
						}));
						return;
					}

					// Вынимаем полученный объект состояния
					var state = x.Result;

					// Both merges run concurrently from the same state; each catches and logs its
					// own exceptions, so WaitAll normally returns. A null state makes them fail
					// inside and log.
					var xx = new[]
					{
						UpdatePortsAndTranslations(state),
						UpdateTranslations(state)
					};

					Task.WaitAll(xx);

					ThreadExtensions.BeginInvokeInUiThread(new Action(() =>
					{
						// A null state leaves the previous snapshot and its derived values in
						// place.
						if (state != null)
						{
							this.State = state;
							this.RaiseEditPropertiesChanged();
						}

						this.IsBusy = false;
						this.RefreshEditCommands();
					}));
				});
			}));
		}

		#region private fields

		private Boolean isOnlineDataSelected;
		private Boolean isOnline;
		private Boolean canEdit;

		private GatewayInfoDto state;

		private GatewayTerminalViewModel selectedTerminal;

		private ObservableCollection<GatewayPortViewModel> gatewayPorts;

		private GatewayPortViewModel selectedPort;

		private ObservableCollection<GatewayTranslationViewModel> gatewayTranslations;

		private GatewayTranslationViewModel selectedTranslation;

		private String fullSearchText;

		#endregion
	}
}
