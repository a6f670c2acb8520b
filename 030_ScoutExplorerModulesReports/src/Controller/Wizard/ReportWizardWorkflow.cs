/*
 * Drives a report wizard that can treat the delivery selection page as skippable. NavigateNext
 * raises Navigating, then moves forward one page only if the current page accepts its changes, and
 * raises Navigated whether or not it moved. When it lands on the third page and the fourth holds a
 * delivery view whose view model does not need showing, it marks studio selected. IsFinalPage
 * answers true on the last page, or when the next page is such an unneeded delivery page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client.Wizards;

namespace Scout.Explorer.Modules.Reports.Controller.Wizard
{
    public class ReportWizardWorkflow : WizardSimpleWorkflow
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReportWizardWorkflow(IEnumerable<WizardPage> pages, byte startPageNumber = 0) : base(pages, startPageNumber)
        {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void NavigateNext()
        {
            if (!CanNavigateNext)
            {
                return;
            }

            RaiseNavigating();
            // Copied to a list so pages can be indexed; with no pages the call stops after
            // Navigating, without Navigated.
            var pages = Pages?.ToList();

            if (pages == default)
            {
                return;
            }

            // If the page rejects its changes, CurrentPage stays put, but Navigated is still
            // raised.
            if (CurrentPage.ApplyPageChanges())
            {
                var nextPage = pages[pages.IndexOf(CurrentPage)+1];
                CurrentPage = nextPage;
            }
            RaiseNavigated();
            
            //skip delivery page
            if (pages.IndexOf(CurrentPage) == 2 && pages.Count >= 4 &&
                pages[3]?.View is DeliverySelectionPageView pageView &&
                pageView.ViewModel != default && !pageView.ViewModel.NeedShowPage())
            {
                 // Index 2 is the third page and index 3 the fourth.
                 pageView.ViewModel.IsStudioSelected = true;
            }
        }

        public override bool IsFinalPage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var pages = Pages.ToList();
                if (pages[pages.Count - 1] == CurrentPage)
                {
                    return true;
                }
                
                // With no current page this falls through to false.
                if (CurrentPage != default)
                {
                    //skip delivery page
                    var pageView = pages[pages.IndexOf(CurrentPage) + 1]?.View as DeliverySelectionPageView;
                    // Four pages, current at index 2, delivery page at index 3 not needed: true.
                    if (pageView?.ViewModel != default && !pageView.ViewModel.NeedShowPage())
                    {
                        return true;
                    }
                }
                
                return false;
            }
        }
    }
}
