/*
 * Drives the report scheduler wizard through its page list along a branching path rather than
 * plain index steps. Next applies the current page, finishes if the page counts as final, and
 * otherwise picks the next page. From index 1, the time page, it jumps to one of pages 2–9, chosen
 * by the concrete type of the context's time settings. From any of pages 2–9 it jumps to 10, and
 * elsewhere it steps by one. Previous cancels the current page and walks the same branches
 * backwards, and page 2 is always treated as final.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Reports.Scheduling;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    public class SchedulerWizardWorkflow : WizardSimpleWorkflow
    {
        /// <summary>
        /// Shared wizard context; its TimeSettings value decides which of pages 2–9 sits between
        /// the time page and page 10.
        /// </summary>
        readonly SchedulerWizardContext _context;

        public SchedulerWizardWorkflow(IEnumerable<WizardPage> pages, SchedulerWizardContext context)
            : base(pages)
        {
            _context = context;
        }

        public SchedulerWizardContext Context
        {
            get { return _context; }
        }

        public override void NavigateNext()
        {
            // Navigating is raised before the page is applied, so listeners see it even when
            // ApplyPageChanges refuses and no Navigated follows.
            RaiseNavigating();

            if (!CurrentPage.ApplyPageChanges())
                return;

            if (IsFinalPage)
            {
                RaiseFinished();
                return;
            }

            // The branch depends on the page's position in the list, so inserting or reordering
            // pages shifts every case below.
            int pageIndex = Pages.ToList().IndexOf(CurrentPage);
            switch (pageIndex)
            {
                case 1: // Set time page
                    {
                        ISchedulingPeriodSettings periodSettings = Context.TimeSettings;
                        // The checks are not chained with else, so settings matching several of
                        // these types land on the last matching page. Settings matching none leave
                        // the index at 1, so the time page stays current.
                        if (periodSettings is SchedulingNeverPeriodSettings)
                            pageIndex = 2;
                        if (periodSettings is SchedulingOneTimePeriodSettings)
                            pageIndex = 3;
                        if (periodSettings is SchedulingDailyPeriodSettings)
                            pageIndex = 4;
                        if (periodSettings is SchedulingWeeklyPeriodSettings)
                            pageIndex = 5;
                        if (periodSettings is SchedulingMonthlyPeriodSettings)
                            pageIndex = 6;
                        if (periodSettings is SchedulingDailyExPeriodSettings)
                            pageIndex = 7;
                        if (periodSettings is SchedulingWeeklyExPeriodSettings)
                            pageIndex = 8;
                        if (periodSettings is SchedulingMonthlyExPeriodSettings)
                            pageIndex = 9;
                    }
                    break;
                // Every period page leads on to page 10. Index 2 counts as final, so Next on that
                // page finishes before reaching this switch.
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                    pageIndex = 10;
                    break;
                default:
                    ++pageIndex;
                    break;
            }

            var nextPage = Pages[pageIndex];
            CurrentPage = nextPage;
            RaiseNavigated();
        }

        public override void NavigatePrevious()
        {
            RaiseNavigating();

            if (Pages.FirstOrDefault() == CurrentPage)
                return;

            // Going back discards the page's edits with Cancel instead of applying them.
            CurrentPage.Cancel();

            int pageIndex = Pages.ToList().IndexOf(CurrentPage);
            switch (pageIndex)
            {
                case 10: // Render page
                    {
                        // Mirrors the forward mapping, so Back from page 10 returns to the period
                        // page that was shown. If no type matches, the index stays 10 and the
                        // render page stays current.
                        ISchedulingPeriodSettings periodSettings = Context.TimeSettings;
                        if (periodSettings is SchedulingNeverPeriodSettings)
                            pageIndex = 2;
                        if (periodSettings is SchedulingOneTimePeriodSettings)
                            pageIndex = 3;
                        if (periodSettings is SchedulingDailyPeriodSettings)
                            pageIndex = 4;
                        if (periodSettings is SchedulingWeeklyPeriodSettings)
                            pageIndex = 5;
                        if (periodSettings is SchedulingMonthlyPeriodSettings)
                            pageIndex = 6;
                        if (periodSettings is SchedulingDailyExPeriodSettings)
                            pageIndex = 7;
                        if (periodSettings is SchedulingWeeklyExPeriodSettings)
                            pageIndex = 8;
                        if (periodSettings is SchedulingMonthlyExPeriodSettings)
                            pageIndex = 9;
                        break;
                    }
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                    pageIndex = 1;
                    break;
                default:
                    --pageIndex;
                    break;
            }

            CurrentPage = Pages[pageIndex];
            RaiseNavigated();
        }

        public override bool IsFinalPage
        {
            get
            {
                if (base.IsFinalPage)
                    return true;

                // Example: with pages at indexes 0–10, standing on index 2 makes this true, so
                // Next on that page calls RaiseFinished.
                return CurrentPage != null && Pages.ToList().IndexOf(CurrentPage) == 2;
            }
        }
    }
}
