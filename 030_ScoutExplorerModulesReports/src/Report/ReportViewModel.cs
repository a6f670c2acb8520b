using System;
using System.Diagnostics.CodeAnalysis;
using Scout.Explorer.Modules.Reports.Interaction;
using Scout.Plugins.Core.Client.Reports.Render;
using Scout.Plugins.Core.Reports.DataSourceReports;
using ScoutInfrastructure=Scout.Infrastructure;
using System.Runtime.CompilerServices;

namespace Scout.Explorer.Modules.Reports.Report
{
    using Newtonsoft.Json;

    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Client.Explorer.Docking;
    using Scout.Plugins.Core.Client.Reports;

    using Stimulsoft.Report;

    /// <summary>
    /// Controller for all reports
    /// </summary>
    public class ReportViewModel : ViewModelBase, IDockable, IRenderedReport
    {
        #region auto properties (exceptions: Events)

        #region Events

        public event EventHandler Closed;

        #endregion Events

        #region auto properties

        /// <summary>
        /// Report object for rendering
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public StiReport RenderedReport { [MethodImpl(MethodImplOptions.NoInlining)]
get; [MethodImpl(MethodImplOptions.NoInlining)]
private set; }

        /// <summary>
        /// Core Reports Report which will be renderd
        /// </summary>
        public IDataSourceReport Report { [MethodImpl(MethodImplOptions.NoInlining)]
get; [MethodImpl(MethodImplOptions.NoInlining)]
private set; }

        /// <summary>
        /// Object representing the reports request
        /// </summary>
        public ReportRequestInfo ReportRequest { [MethodImpl(MethodImplOptions.NoInlining)]
get; [MethodImpl(MethodImplOptions.NoInlining)]
set; }

        /// <summary>
        /// Id of the report
        /// </summary>
        public Guid ReportId { [MethodImpl(MethodImplOptions.NoInlining)]
get; [MethodImpl(MethodImplOptions.NoInlining)]
private set; }

        /// <summary>
        /// Report type
        /// </summary>
        public Guid ReportTypeId { [MethodImpl(MethodImplOptions.NoInlining)]
get; [MethodImpl(MethodImplOptions.NoInlining)]
private set; }

        /// <summary>
        /// Title of the current report
        /// </summary>
        public string Title { [MethodImpl(MethodImplOptions.NoInlining)]
get; [MethodImpl(MethodImplOptions.NoInlining)]
private set; }

        #endregion auto properties

        #region IDockable

        /// <summary>
        /// Allow user to close doc window.
        /// </summary>
        public bool CanUserClose { [MethodImpl(MethodImplOptions.NoInlining)]
get { return true; } }

        #endregion IDockable

        /// <summary>
        /// Fires if interaction with report is requested
        /// </summary>
        public event EventHandler<InteractionEventArgs> InteractionRequested;

        /// <summary>
        /// True if modification of the template is allowed.
        /// </summary>
        public bool TemplateModificationAllowed { [MethodImpl(MethodImplOptions.NoInlining)]
get; [MethodImpl(MethodImplOptions.NoInlining)]
private set; }

        #endregion auto properties (exceptions: Events)

        #region ctor

        [MethodImpl(MethodImplOptions.NoInlining)]
public ReportViewModel(Guid reportTypeId, Guid reportId, string title, ReportRequestInfo reportRequest, Plugins.Core.Reports.IReport report, StiReport stimulsoftReport, bool templateModificationAllowed)
        {
            // Null when the report does not implement IDataSourceReport; the other values are
            // stored exactly as passed in.
            this.Report = report as IDataSourceReport;
            this.RenderedReport = stimulsoftReport;
            this.ReportTypeId = reportTypeId;
            this.ReportId = reportId;
            this.Title = title;
            this.ReportRequest = reportRequest;
            this.TemplateModificationAllowed = templateModificationAllowed;

            // Any exception here, including a null stimulsoftReport or a report with no compiled
            // form, is swallowed, so the view model is still built but clicks on report elements
            // never raise InteractionRequested.
            try
            {
                // hook for user defined action click -> need to inform WPF interaction framework
                stimulsoftReport.CompiledReport.Click += this.OnReportClick;
            }
            catch (Exception)
            {
            }
        }

        #endregion ctor

        #region ViewController methods

        /// <summary>
        /// Inform View that user wants to close document window.
        /// </summary>
        /// <param name="cancel">Return true when View should not close else false</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
public void OnUserClosing(ref bool cancel)
        {
            // Just fire the closing event
            var onClosed = this.Closed;
            // Closing is never cancelled: cancel is left as passed in and only the Closed event is
            // raised.
            if (onClosed != null)
            {
                onClosed(this, EventArgs.Empty);
            }
        }

        #endregion ViewController methods

        #region methods

        /// <summary>
        /// Used to request interaction with other plugins
        /// </summary>
        /// <param name="interactionObject"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
public void Interact(object interactionObject)
        {
            // Get references to local variables, because event handler may be modified 
            // while notification is in progress on a different thread!
            var notifyInteraction = this.InteractionRequested;
            // Nothing happens when no one is subscribed; the event args carry this view model
            // together with the object.
            if (notifyInteraction != null)
                notifyInteraction(this, new InteractionEventArgs(this, interactionObject));
        }

        #endregion methods

        #region private methods

        /// <summary>
        /// Passes the tag of a clicked report component on as an interaction request; it runs
        /// inside the report engine's click dispatch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
void OnReportClick(object sender, EventArgs e)
        {
            // Exceptions from handlers of InteractionRequested are swallowed here, so they never
            // reach the report engine.
            try
            {
                var component = sender as Stimulsoft.Report.Components.StiComponent;
                // Only components with a tag value take part in interaction; clicks on anything
                // else are ignored.
                if (component == null || component.TagValue == null)
                    return;

                Interact(component.TagValue);
            }
            catch (Exception)
            {                
            }
        }

        #endregion private methods
    }
}
