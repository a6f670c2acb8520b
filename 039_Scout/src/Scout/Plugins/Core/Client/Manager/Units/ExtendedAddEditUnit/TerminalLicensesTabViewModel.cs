/*
 * Wraps a terminal's licenses in one item view-model per license, revalidates them when the device
 * type changes, and turns binding edits into bind or unbind requests. The constructor fills
 * Licenses. OnDeviceTypeChanged passes the new device type to each item. GetBindingActions
 * compares each item's binding at creation with its binding now.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.Client.Manager.Licensing.Models;
using Scout.Plugins.Core.Client.Scopes;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Client.Manager.Units.ExtendedAddEditUnit
{
   /// <summary>
   /// View-model for Terminal licenses tab
   /// </summary>
   public class TerminalLicensesTabViewModel : ViewModelBase
   {
       private bool pIsTabEnabled;
       private ObservableCollection<TerminalLicenseTabItemViewModel> pLicenses;

      [SuppressMessage("Microsoft.LifetimeManagement", "MEF004:DependsOnOneInstanceOfImportsFactory")]
      public TerminalLicensesTabViewModel(TerminalLicense[] terminalLicenses, DeviceId deviceId)
      {
          // The tab is editable for admins or when extended functionality mode is on. With no
          // current account info, both checks are false, so the tab is disabled.
          IsTabEnabled = (ScopesModel.Instance.CurrentAccountInfo?.IsAdmin == true) ||
                         (ScopesModel.Instance.CurrentAccountInfo?.IsExtendedFunctionalityModeEnabled == true);

          // A null license array gives an empty collection.
          Licenses = terminalLicenses == null
         ? new ObservableCollection<TerminalLicenseTabItemViewModel>()
         : new ObservableCollection<TerminalLicenseTabItemViewModel>(terminalLicenses.Select(x =>
             new TerminalLicenseTabItemViewModel(x, deviceId)));
      }

      /// <summary>
      /// Reads the backing field, so it acts on whatever collection Licenses holds at the time;
      /// null entries are skipped.
      /// </summary>
      public void OnDeviceTypeChanged(Guid deviceType)
      {
         foreach (var vm in pLicenses)
         {
            vm?.ValidateByDeviceType(deviceType);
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

      public ObservableCollection<TerminalLicenseTabItemViewModel> Licenses
      {
         get { return pLicenses; }
         set
         {
            pLicenses = value;
            RaisePropertyChanged("Licenses");
         }
      }

      /// <summary>
      /// Returns null only when Licenses is null; otherwise returns a read-only list, which may be
      /// empty.
      /// </summary>
      public IReadOnlyCollection<TerminalLicenseBindingActionRequest> GetBindingActions(DeviceId deviceId)
      {
         var currentLicenses = Licenses;
         if (currentLicenses == null)
            return null;

         var requests = new List<TerminalLicenseBindingActionRequest>();
         foreach (var item in currentLicenses)
         {
            if (item == null)
               continue;

            // A change produces a request only when the license status is Enabled. For example, an
            // Enabled license that was unbound gives NeedUnbind, while the same change on a
            // license whose status is different or missing is dropped without a request.
            if (item.IsBindedToTerminalAtInit && !item.IsBindedToTerminalNow)
            {
               if ((item.LicenseStatus?.StatusId).HasValue == true 
                     && item.LicenseStatus.StatusId == Scout.Licensing.Infrastructure.LicensingStatusId.Enabled)
               {
                  var modelRequest = new TerminalLicenseBindingActionRequest(item.BindingId, item.Extensions,
                     deviceId, BindingActionType.NeedUnbind);
                  requests.Add(modelRequest);
               }
               continue;
            }

            // A newly bound license gives NeedBind, under the same rule that its status must be
            // Enabled.
            if (!item.IsBindedToTerminalAtInit && item.IsBindedToTerminalNow)
            {
               if ((item.LicenseStatus?.StatusId).HasValue == true
                      && item.LicenseStatus.StatusId == Scout.Licensing.Infrastructure.LicensingStatusId.Enabled)
               {
                  var modelRequest = new TerminalLicenseBindingActionRequest(item.BindingId, item.Extensions,
                     deviceId, BindingActionType.NeedBind);
                  requests.Add(modelRequest);
               }
            }
         }

         return new ReadOnlyCollection<TerminalLicenseBindingActionRequest>(requests);
      }
   }
}
