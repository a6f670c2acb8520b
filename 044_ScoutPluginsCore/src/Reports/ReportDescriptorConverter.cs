/*
 * Builds a ReportDescriptorInfo from an IReportDescriptor locally, without any communicator. Two
 * tasks each set the current thread's culture and UI culture, to ru-RU and en-US, and call
 * GetReportDescription. After both finish, each completed, non-null result is stored under its
 * culture name, in the same shape the proxy's RegisterDescriptor builds. The other descriptor
 * getters are read once on the calling thread. A null descriptor yields null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace Scout.Plugins.Core.Reports
{
    public static class ReportDescriptorConverter
    {
        public static ReportDescriptorInfo Convert(IReportDescriptor descriptor)
        {
            if(descriptor == null)
                return null;

            // Both Culture and UICulture are set on the task's thread before GetReportDescription,
            // so the description is read under ru-RU.
            var ruTask = Task<ReportDescription>.Factory.StartNew(() =>
                                                                   {
                                                                       var cultureInfo = new System.Globalization.CultureInfo("ru-RU");

                                                                       Thread.CurrentThread.CurrentCulture = cultureInfo;
                                                                       Thread.CurrentThread.CurrentUICulture = cultureInfo;

                                                                       return descriptor.GetReportDescription();
                                                                   });

            var enTask = Task<ReportDescription>.Factory.StartNew(() =>
                                                                   {
                                                                       var cultureInfo = new System.Globalization.CultureInfo("en-US");

                                                                       Thread.CurrentThread.CurrentCulture = cultureInfo;
                                                                       Thread.CurrentThread.CurrentUICulture = cultureInfo;

                                                                       return descriptor.GetReportDescription();
                                                                   });
            // Both tasks must finish before their Status and Result are read. An exception from
            // either task comes out of WaitAll as an AggregateException.
            Task.WaitAll(enTask, ruTask);

            // The capacity is 2 because only two culture keys are ever added. The key strings are
            // the same ones the proxy uses.
            var descriptionsByCulture = new Dictionary<string, ReportDescription>(2);
            if(ruTask.Status == TaskStatus.RanToCompletion && ruTask.Result != null)
            {
                var ruDescription = ruTask.Result;
                descriptionsByCulture["ru-RU"] = ruDescription;
            }

            if(enTask.Status == TaskStatus.RanToCompletion && enTask.Result != null)
            {
                var enDescription = enTask.Result;
                descriptionsByCulture["en-US"] = enDescription;
            }

            // The non-description values come from the calling thread and are not tied to either
            // culture.
            var info = new ReportDescriptorInfo(
                new ReadOnlyDictionary<string, ReportDescription>(descriptionsByCulture),
                descriptor.IsAvailalbleForQuickBuild(),
                descriptor.IsAvailalbleForScheduling(),
                descriptor.GetReportTargetInfo(),
                descriptor.GetReportDefaultTemplate(),
                descriptor.GetAvailableSourceTypes());

            return info;
        }
    }
}
