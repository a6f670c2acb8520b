using System.Windows;

namespace Scout.Infrastructure.Client.Wizards
{
    public class WizardPage
    {
        public WizardPage(FrameworkElement view, WizardPageViewModelBase viewModel, string title = null)
        {
            View = view;
            ViewModel = viewModel;
            Title = title;
        }

        public FrameworkElement View { get; }

        public WizardPageViewModelBase ViewModel { get; }

        public string Title { get; set; }

        /// <summary>
        /// False disables Cancel while this page is shown (e.g. a finish page after the work is
        /// done).
        /// </summary>
        public bool CanCancel { get; set; } = true;

        internal bool IsInitialized { get; set; }

        public bool ApplyPageChanges()
        {
            return ViewModel?.ApplyPageChanges() ?? true;
        }

        public void Cancel()
        {
            ViewModel?.Cancel();
        }
    }
}
