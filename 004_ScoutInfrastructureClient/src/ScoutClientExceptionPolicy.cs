using System;
using Scout.Infrastructure.Client.Dialog;

namespace Scout.Infrastructure.Client
{
    /// <summary>
    /// The apps' exception policy: an error is logged and shown to the user in the alert dialog,
    /// which lets them copy or mail the details or close the application; shown, it counts as
    /// handled.
    /// </summary>
    public class ScoutClientExceptionPolicy : ExceptionPolicyBase
    {
        /// <summary>
        /// The alert dialog logs the exception it shows, so it is not logged twice.
        /// </summary>
        protected override bool NeedLogException(Exception exception)
        {
            return false;
        }

        protected override void ShowMessage(Exception exception, Action<bool> callback)
        {
            DialogHelper.ShowAlertMessage(ErrorLevel.Error, exception.Message, exception);
            callback?.Invoke(true);
        }
    }
}
