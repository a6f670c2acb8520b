using System;

namespace Scout.Infrastructure.Client.Wizards
{
    /// <summary>
    /// Base of a wizard page's view model. The workflow calls OnInit when the page is first
    /// shown, OnNavigated each time it is shown, ApplyPageChanges before leaving it forward or
    /// finishing, and Cancel when going back or cancelling.
    /// </summary>
    public abstract class WizardPageViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Shown beside the page title; null for none.
        /// </summary>
        public virtual Uri Icon { get; set; }

        public virtual void OnInit()
        {
        }

        public virtual void OnNavigated()
        {
        }

        /// <summary>
        /// False keeps the wizard on this page.
        /// </summary>
        public virtual bool ApplyPageChanges()
        {
            return true;
        }

        public virtual void Cancel()
        {
        }
    }
}
