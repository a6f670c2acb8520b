using System;
using System.Collections.Generic;
using System.Linq;

namespace Scout.Infrastructure.Client.Wizards
{
    /// <summary>
    /// Pages shown one after another: Next while the current page is valid and not last, Back
    /// while it is not first, Finish on the last page. Derived workflows skip or reorder pages.
    /// </summary>
    public class WizardSimpleWorkflow
    {
        private WizardPage _currentPage;

        public WizardSimpleWorkflow(IEnumerable<WizardPage> pages, byte startPageNumber = 0)
        {
            Pages = (pages ?? Enumerable.Empty<WizardPage>()).ToList();

            // A start page past the end falls back to the first one.
            CurrentPage = startPageNumber < Pages.Count ? Pages[startPageNumber] : Pages.FirstOrDefault();
        }

        #region Events

        public event EventHandler Navigating;

        public event EventHandler Navigated;

        public event EventHandler Finished;

        public event EventHandler Cancelled;

        /// <summary>
        /// Raised when the current page's validity or busy state changes, so the buttons are
        /// re-queried.
        /// </summary>
        public event EventHandler StateChanged;

        #endregion

        #region Pages

        public IList<WizardPage> Pages { get; }

        public WizardPage CurrentPage
        {
            get { return _currentPage; }
            protected set
            {
                if (ReferenceEquals(_currentPage, value))
                {
                    return;
                }

                Unsubscribe(_currentPage);
                _currentPage = value;
                Subscribe(_currentPage);

                if (_currentPage != null && !_currentPage.IsInitialized)
                {
                    _currentPage.IsInitialized = true;
                    _currentPage.ViewModel?.OnInit();
                }
            }
        }

        #endregion

        #region State

        public virtual bool IsFinalPage => CurrentPage != null && ReferenceEquals(Pages.LastOrDefault(), CurrentPage);

        public virtual bool CanNavigateNext => IsCurrentPageReady && !IsFinalPage;

        public virtual bool CanNavigatePrevious => CurrentPage != null && !IsCurrentPageBusy && Pages.IndexOf(CurrentPage) > 0;

        public virtual bool CanFinish => IsCurrentPageReady && IsFinalPage;

        public virtual bool CanCancel => CurrentPage == null || CurrentPage.CanCancel && !IsCurrentPageBusy;

        private bool IsCurrentPageBusy => CurrentPage?.ViewModel?.IsBusy ?? false;

        private bool IsCurrentPageReady => CurrentPage != null && !IsCurrentPageBusy && (CurrentPage.ViewModel?.IsValid ?? true);

        #endregion

        #region Navigation

        public virtual void NavigateNext()
        {
            if (!CanNavigateNext)
            {
                return;
            }

            RaiseNavigating();

            if (!CurrentPage.ApplyPageChanges())
            {
                return;
            }

            CurrentPage = Pages[Pages.IndexOf(CurrentPage) + 1];
            RaiseNavigated();
        }

        /// <summary>
        /// Going back cancels the page being left.
        /// </summary>
        public virtual void NavigatePrevious()
        {
            if (!CanNavigatePrevious)
            {
                return;
            }

            RaiseNavigating();

            CurrentPage.Cancel();
            CurrentPage = Pages[Pages.IndexOf(CurrentPage) - 1];
            RaiseNavigated();
        }

        public virtual void Finish()
        {
            if (CurrentPage != null && !CurrentPage.ApplyPageChanges())
            {
                return;
            }

            RaiseFinished();
        }

        public virtual void Cancel()
        {
            CurrentPage?.Cancel();
            Cancelled?.Invoke(this, EventArgs.Empty);
        }

        protected void RaiseNavigating()
        {
            Navigating?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Tells the page now shown, then the wizard window.
        /// </summary>
        protected void RaiseNavigated()
        {
            CurrentPage?.ViewModel?.OnNavigated();
            Navigated?.Invoke(this, EventArgs.Empty);
        }

        protected void RaiseFinished()
        {
            Finished?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        private void Subscribe(WizardPage page)
        {
            if (page?.ViewModel == null)
            {
                return;
            }

            page.ViewModel.IsValidChanged += OnPageStateChanged;
            page.ViewModel.IsBusyChanged += OnPageStateChanged;
            page.ViewModel.PropertyChanged += OnPageStateChanged;
        }

        private void Unsubscribe(WizardPage page)
        {
            if (page?.ViewModel == null)
            {
                return;
            }

            page.ViewModel.IsValidChanged -= OnPageStateChanged;
            page.ViewModel.IsBusyChanged -= OnPageStateChanged;
            page.ViewModel.PropertyChanged -= OnPageStateChanged;
        }

        private void OnPageStateChanged(object sender, EventArgs e)
        {
            StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
