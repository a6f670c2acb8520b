/*
 * Sends the driver-to-units binding as the wizard's final step and reports the outcome on this
 * page. When the page is navigated to, SendRequest reads the driver id and selected unit ids from
 * the wizard context and passes them to DriversModel.Instance.SetDriverBindingUnits. The result
 * becomes Header, Comment and IsValid for the view. Failures split into three cases, each with its
 * own header and comment text: a null or false result, a ScoutException, or any other exception.
 * IsBusy stays raised for the duration of the call.
 */
using System;
using System.Windows;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.Drivers;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Drivers;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.Client.Manager.Employees.DriverBindingWizard
{
    public class EmployeeBindingFinishPageViewModel : WizardPageViewModelBase
    {
        /// <summary>
        /// Supplies DriverId and SelectedUnitsIds at send time; this page only reads it.
        /// </summary>
        private readonly EmployeeBindingWizardContext _context;

        private string _header;
        private string _busyTitle;
        private string _comment;

        public string Header
        {
            get { return _header; }
            set
            {
                if (_header == value) return;
                _header = value;
                RaisePropertyChanged("Header");
            }
        }

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged, unlike Header and
        /// Comment.
        /// </summary>
        public string BusyTitle
        {
            get { return _busyTitle; }
            set
            {
                _busyTitle = value;
                RaisePropertyChanged("BusyTitle");
            }
        }

        public string Comment
        {
            get { return _comment; }
            set
            {
                if (_comment == value) return;
                _comment = value;
                RaisePropertyChanged("Comment");
            }
        }

        /// <summary>
        /// Fields are set directly, so no change notifications fire during construction.
        /// </summary>
        public EmployeeBindingFinishPageViewModel(EmployeeBindingWizardContext context)
        {
            _header = Resources.WizardBasic_sendrequest;
            _comment = "";
            _context = context;
        }

        /// <summary>
        /// Returns the IsValid set by the last SendRequest, so it is true only after a successful
        /// send.
        /// </summary>
        public override bool ApplyPageChanges()
        {
            return IsValid;
        }

        private void SendRequest()
        {
             BusyTitle = Resources.UsersView_BusyIndicatorLoading;
             IsBusy = true;

            // Takes the unit ids the context holds at the moment of sending.
            DriverBindingUnitsCollection collection = new DriverBindingUnitsCollection
                                                          {
                                                              DriverId = _context.DriverId,
                                                              Units = _context.SelectedUnitsIds
                                                          };

            try
            {
                var driverResult = DriversModel.Instance.SetDriverBindingUnits(collection);
                 
                // A failed result, with or without ErrorText, or a null result, is shown as an
                // error.
                if (driverResult == null || !driverResult.Result)
                {
                    IsValid = false;
                    Header = Resources.DriverBindingWizard_FinishPage_ErrorHeader;
                    // For example, Result false with an empty ErrorText gives the generic error
                    // comment.
                    Comment = driverResult != null && !String.IsNullOrEmpty(driverResult.ErrorText)
                                  ? driverResult.ErrorText
                                  : Resources.DriverBindingWizard_FinishPage_ErrorComment;
                }
                else
                {
                    IsValid = true;
                    Header = Resources.FinishPageViewModel_SuccessHeader;
                    Comment = Resources.FinishPageViewModel_SuccessComment;
                }
            }
            catch (ScoutException e)
            {
                // The general catch below must come after this one, or C# rejects it; here the
                // error is logged and shown with generic error text.
                IsValid = false;
                Header = Resources.DriverBindingWizard_FinishPage_ErrorHeader;
                Comment = Resources.DriverBindingWizard_FinishPage_ErrorComment;

                LogManager.ExceptionLog.ErrorException(e);
            }
            catch (Exception exception)
            {
                // Any other failure, such as the server being unreachable, gets the
                // server-not-available texts instead.
                IsValid = false;
                Header = Resources.DriverBindingWizard_FinishPage_ErrorHeader_ServerNotAvailable;
                Comment = Resources.DriverBindingWizard_FinishPage_ErrorComment_ServerNotAvailable;

                LogManager.ExceptionLog.ErrorException(exception);
            }
            finally
            {
                // Runs on every path, so the busy state never stays set after an error.
                IsBusy = false;
            }
        }

        /// <summary>
        /// The request is sent each time this page is navigated to, so returning to it sends the
        /// binding again.
        /// </summary>
        public override void OnNavigated()
        {
            SendRequest();
        }
    }
}
