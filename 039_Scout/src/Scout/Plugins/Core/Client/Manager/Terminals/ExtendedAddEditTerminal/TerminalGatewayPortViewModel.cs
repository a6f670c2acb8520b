/*
 * Presents one gateway port to the terminal editor. The constructor copies the port's identity,
 * gateway, start flag, state, provider and protocol details from a GatewayPort once, and those
 * copies have private setters that raise no notifications. Only the three assignment-related
 * properties notify bindings. The constructor writes whether the given terminal is among the
 * port's assigned terminals into both IsTerminalAssignedAtInit and IsTerminalAssignedNow, so the
 * two start equal. Comparing them later shows whether the assignment was changed after
 * construction. Only IsTerminalAssignedNow has a public setter.
 */
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts;
using Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Model;
namespace Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddEditTerminal
{
	public class TerminalGatewayPortViewModel : ViewModelBase
	{
		/// <summary>
		/// Backing fields for the notifying properties below; the other properties are plain
		/// auto-properties set once in the constructor.
		/// </summary>
		private bool _isTerminalAssignedAtInit;

		private bool _isTerminalAssignedNow;

		private bool _canChangeAssignment;

		public int PortId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public string PortName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public int GatewayId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public string GatewayName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public bool IsStarted
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public GatewayPortStateViewModel PortState
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public string ProtocolName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public string ProviderName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public string ProviderConfigurationDisplayText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public string ProtocolConfigurationDisplayText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public bool IsTerminalAssignedAtInit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isTerminalAssignedAtInit;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				_isTerminalAssignedAtInit = value;
				RaisePropertyChanged("IsTerminalAssignedAtInit");
			}
		}

		/// <summary>
		/// The public setter does not consult CanChangeAssignment, and it notifies even when the
		/// value is unchanged.
		/// </summary>
		public bool IsTerminalAssignedNow
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isTerminalAssignedNow;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isTerminalAssignedNow = value;
				RaisePropertyChanged("IsTerminalAssignedNow");
			}
		}

		public bool CanChangeAssignment
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _canChangeAssignment;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				_canChangeAssignment = value;
				RaisePropertyChanged("CanChangeAssignment");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TerminalGatewayPortViewModel(GatewayPort port, int? terminalId = default(int?))
		{
			PortId = port.PortId;
			PortName = port.PortName;
			GatewayId = port.GatewayId;
			GatewayName = port.GatewayName;
			IsStarted = port.IsStarted;
			PortState = new GatewayPortStateViewModel(port.PortState, string.Empty);
			ProviderName = port.ProviderName;
			ProtocolName = port.ProtocolName;
			ProviderConfigurationDisplayText = port.ProviderConfigurationDisplayText;
			ProtocolConfigurationDisplayText = port.ProtocolConfigurationDisplayText;
			// Copied as-is from the port; nothing in this class enforces it.
			CanChangeAssignment = port.CanChangeAssignment;
			// With no terminalId or a null AssignedTerminals list, the port counts as unassigned.
			// For example, terminalId 5 with AssignedTerminals {3, 5} gives true, and the loop
			// stops at the first match.
			bool isAssigned = false;
			if (port.AssignedTerminals != null)
			{
				foreach (int assignedTerminal in port.AssignedTerminals)
				{
					if (terminalId.HasValue && terminalId.Value == assignedTerminal)
					{
						isAssigned = true;
						break;
					}
				}
			}
			// Both flags go through their setters, so change notifications already fire during
			// construction.
			IsTerminalAssignedAtInit = isAssigned;
			IsTerminalAssignedNow = isAssigned;
		}
	}
}
