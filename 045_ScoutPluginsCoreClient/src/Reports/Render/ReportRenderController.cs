/*
 * Process-wide registry that maps report type ids to renderers. It is created on first access to
 * Instance through a Lazy in thread-safe mode, and every lookup, registration and removal locks
 * the dictionary, so these calls may come from different threads.
 */
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Client.Reports.Render
{
    public class ReportRenderController
    {
        private readonly Dictionary<Guid, IReportRenderer> _renderers;
        private static readonly Lazy<ReportRenderController> InstanceFactory
            = new Lazy<ReportRenderController>(() => { return new ReportRenderController(); }, true);
 
        public static ReportRenderController Instance
        {
            get { return InstanceFactory.Value; }
        }
        private ReportRenderController()
        {
            _renderers = new Dictionary<Guid, IReportRenderer>();
        }

        public bool TryGetReportRenderer(Guid reportTypeId, out IReportRenderer renderer)
        {
            lock(_renderers)
            {
                return _renderers.TryGetValue(reportTypeId, out renderer);
            }
        }


        public void RegisterReportRenderer(Guid reportTypeId, IReportRenderer renderer)
        {
            lock(_renderers)
            {
                // The first registration wins: a second renderer for the same id is silently
                // ignored, so replacing one requires UnregisterReportRenderer first.
                if(_renderers.ContainsKey(reportTypeId) == false)
                    _renderers[reportTypeId] = renderer;
            }
        }

        public void UnregisterReportRenderer(Guid reportTypeId)
        {
            lock(_renderers)
            {
                // Removing an id that is not registered does nothing.
                if(_renderers.ContainsKey(reportTypeId) == true)
                    _renderers.Remove(reportTypeId);
            }
        }
    }
}
