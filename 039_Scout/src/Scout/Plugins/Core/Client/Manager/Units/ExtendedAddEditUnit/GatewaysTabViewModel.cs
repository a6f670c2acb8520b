/*
 * Wraps a terminal's gateway ports in one item view-model per port for the tab, and turns the
 * user's edits into port assignment requests. The constructor builds GatewaysPorts once.
 * GetAssignmentRequests later compares each item's assignment state at creation with its state
 * now.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Model;
using Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddEditTerminal;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Client.Manager.Units.ExtendedAddEditUnit
{
   /// <summary>
   /// View-model for Gateways2 tab
   /// </summary>
   public class GatewaysTabViewModel : ViewModelBase
   {
      private ObservableCollection<TerminalGatewayPortViewModel> pGatewayPorts;
      private bool pIsTabEnabled;

      [SuppressMessage("Microsoft.LifetimeManagement", "MEF004:DependsOnOneInstanceOfImportsFactory")]
      public GatewaysTabViewModel(GatewayPort[] ports, 
         int terminalId, bool isAdmin)
      {
         // Only administrators can edit the tab.
         IsTabEnabled = isAdmin;

         // A null ports array gives an empty collection, so GatewayPorts starts out non-null.
         GatewayPorts = ports == null
            ? new ObservableCollection<TerminalGatewayPortViewModel>()
            : new ObservableCollection<TerminalGatewayPortViewModel>(ports.Select(port => 
              new TerminalGatewayPortViewModel(port, terminalId)));
      }

      public ObservableCollection<TerminalGatewayPortViewModel> GatewayPorts
      {
         get { return pGatewayPorts; }
         set
         {
            pGatewayPorts = value;
            RaisePropertyChanged("GatewayPorts");
         }
      }

      public bool IsTabEnabled
      {
         get { return pIsTabEnabled; }
         set
         {
            pIsTabEnabled = value;
            RaisePropertyChanged("IsTabEnabled");
         }
      }

      /// <summary>
      /// Returns one request for each changed port and none for unchanged ports. Returns null only
      /// if GatewayPorts has been set to null, and an empty collection when nothing changed.
      /// </summary>
      public IReadOnlyCollection<TerminalPortAssignmentRequest> GetAssignmentRequests(int terminalId)
      {
         var currentPorts = GatewayPorts;
         if (currentPorts == null)
            return null;

         var requests = new List<TerminalPortAssignmentRequest>();
         foreach (var item in currentPorts)
         {
            if (item == null)
               continue;

            // Example: a port that was assigned at init and is not assigned now gives Unassign.
            // One that was unassigned at init and is assigned now gives Assign. A port assigned in
            // both states gives no request.
            if (item.IsTerminalAssignedAtInit && !item.IsTerminalAssignedNow)
            {
               var modelRequest = new TerminalPortAssignmentRequest(item.PortId, item.PortName, 
                  item.GatewayId, item.GatewayName, terminalId, PortAssignmentActionType.Unassign);
               requests.Add(modelRequest);
               // This skips the Assign check, although the two conditions can never both be true.
               continue;
            }

            if (!item.IsTerminalAssignedAtInit && item.IsTerminalAssignedNow)
            {
               var modelRequest = new TerminalPortAssignmentRequest(item.PortId, item.PortName, 
                  item.GatewayId, item.GatewayName, terminalId, PortAssignmentActionType.Assign);
               requests.Add(modelRequest);
            }
         }

         return new ReadOnlyCollection<TerminalPortAssignmentRequest>(requests);
      }
   }
}
